using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class Tornado : MonoBehaviour
{
	public float speed = 3.0f;
	public float damage = 50f;
	public float damageInterval = 0.5f; // Intervalo de tiempo entre aplicar el daño

	public float destroy = 10f;

	private string Owner = "";
	private int Teamid;
	private float lastDamageTime; // Variable para llevar el registro del último momento en el que se aplicó el daño
	void Start()
	{
		Destroy(gameObject, destroy);
	}
    public void SetStats(string GetName, int GetID)
    {
        Owner = GetName;
        Teamid = GetID;
    }

    void Update()
	{
		GetComponent<Rigidbody>().velocity = transform.forward * speed;
	}

	private void OnCollisionStay(Collision collision)
	{
		// En el trigger si quiero que no se destruya al pasar por BulletTarget, solo se destruya con walls
		if (Time.time - (lastDamageTime) >= damageInterval)
		{
			if (collision.transform.tag == "BulletTarget" && collision.transform.GetComponent<BulletTarget>().CanReceiveDamage(Owner, Teamid))
			{
				Debug.Log("clash collis");
				Debug.Log("Damage value: " + damage.ToString());
				collision.transform.GetComponent<BulletTarget>().ReceiveDamage(damage, Owner);
				lastDamageTime = Time.time;
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Wall")
		{
			// Destruye el objeto Rock al colisionar con Wall
			Destroy(gameObject);
		}

		// En el trigger si quiero que no se destruya al pasar por BulletTarget, solo se destruya con walls
		if (Time.time - (lastDamageTime) >= damageInterval)
		{
			if (other.tag == "BulletTarget" && other.GetComponent<BulletTarget>().CanReceiveDamage(Owner, Teamid))
			{
				int totaldamage = other.GetComponent<BulletTarget>().ReceiveDamage(damage, Owner);
				Debug.Log("clash trigger to " + other.name + " damage:" + damage.ToString() + " owner:" + Owner + " totaldamage:" + totaldamage.ToString());
				lastDamageTime = Time.time;
			}
		}
	}
}
