/*
 * Pushes the bullet forward once on spawn with a force of speed, then destroys it on its first
 * collision or after lifeTime seconds.
 */
using UnityEngine;

public class bulletTest : MonoBehaviour
{
    public float lifeTime = 5.0f;
    public float speed;
    public Rigidbody rb;
    public int damage = 5;

    void Start()
    {
        rb.AddForce(transform.forward * speed);
        Destroy(gameObject, lifeTime);
    }

    void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
    }

    void Update() { }
}
