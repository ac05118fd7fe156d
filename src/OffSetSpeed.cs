/*
 * Each physics step, subtracts the world-space forward direction, scaled by _OffSetSpeed, from the
 * local position.
 */
using UnityEngine;

public class OffSetSpeed : MonoBehaviour
{
    public float _OffSetSpeed;

    private void FixedUpdate()
    {
        transform.localPosition -= transform.forward * _OffSetSpeed;
    }
}
