/*
 * Emits ten ground-puff particles when called, if a particle system is assigned.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour
{
    public ParticleSystem groundPuff;
    public void groundPuffParticles()
    {

        if (groundPuff != null)
        {
            groundPuff.Emit(10);
        }
    }
}
