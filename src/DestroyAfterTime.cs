/*
 * Removes its GameObject _Time seconds after start (1 by default), first shifting it 5000 units
 * down; Destroy itself completes at the end of the frame.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    public float _Time = 1;

    private void Start()
    {
        Invoke("DestroyThisObject", _Time);   
    }

    private void DestroyThisObject()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - 5000, transform.position.z);
        Destroy(gameObject);
    }
}
