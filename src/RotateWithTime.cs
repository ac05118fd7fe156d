/*
 * Adds _Speed degrees to the Y Euler angle every rendered frame, so the turning rate depends on
 * frame rate.
 */
using UnityEngine;

public class RotateWithTime : MonoBehaviour
{
    public float _Speed;

    private void Update()
    {
        transform.eulerAngles += new Vector3(0, _Speed, 0);
    }
}
