/*
 * Flies forward along its own facing at speed units per second and destroys itself on any trigger
 * contact or after lifeTime seconds.
 */
using UnityEngine;

public class ProjectileMagic : MonoBehaviour
{
    public int damage = 12;
    public float speed = 5f;
    public float lifeTime = 5f;

    //Detecting hits
    private void OnTriggerStay(Collider other)
    {
        Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    // Update is called once per frame
    void Update()
    {
         transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
