/*
 * Sets the Rigidbody's world-space velocity to SetSpeed once at start; the object must have a
 * Rigidbody.
 */
using UnityEngine;

public class StartSpeed : MonoBehaviour
{
    public Vector3 SetSpeed;

    private void Start()
    {
        GetComponent<Rigidbody>().velocity = SetSpeed;
    }
}
