/*
 * Spawns a bullet at firePos and pushes it forward on each Fire1 press.
 */
using UnityEngine;

public class gun : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform firePos;
    public float bulletSpeed = 10;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetButtonDown("Fire1")){
            GameObject bullet = Instantiate(bulletPrefab, firePos.position, firePos.rotation);
            // The impulse is divided by the Rigidbody's mass, so mass 1 leaves at bulletSpeed
            // units per second and mass 2 at half that.
            bullet.GetComponent<Rigidbody>().AddForce(firePos.forward * bulletSpeed, ForceMode.Impulse);
        }
    }
}
