/*
 * Switches a character between animated control and ragdoll physics. Start caches every Rigidbody
 * and Collider under this object and sets the animated state. Dead and Alive flip between the two
 * states through SetEnabled, so they must only be called after Start has filled those arrays.
 */
using UnityEngine;

public class RagdollActivation : MonoBehaviour
{
    public Animator anim;
    public CharacterController characterController;
    public CharacterMotion characteMotion; 
    public CharacterFire characterFire;
    public Health health;
    public bool animatorDisabledOnDeath = true;

    Rigidbody[] rb;
    Collider[] colliders;

    void Start()
    {
        rb = transform.GetComponentsInChildren<Rigidbody>();
        colliders = transform.GetComponentsInChildren<Collider>();

        SetEnabled(false);

    }

    /// <summary>
    /// Passing true turns the ragdoll on: the controller, motion and fire scripts are switched off
    /// and the child bodies become non-kinematic with gravity; false reverses each step. Missing
    /// script references are skipped.
    /// </summary>
    private void SetEnabled(bool enabled)
    {
        if (characterController != null){
            characterController.enabled = !enabled;
        }

        if (characteMotion != null)
        {
         
            characteMotion.enabled = !enabled;
        }

        if (characterFire != null)
        {
            characterFire.enabled = !enabled;
        }
        
        bool isKinemastic = !enabled;

        foreach (Rigidbody rigidbody in rb){
            rigidbody.isKinematic = isKinemastic;
            rigidbody.useGravity = enabled;
        }

        if (animatorDisabledOnDeath)
        {
            anim.enabled = !enabled;
        }
    }

    void ActivateAllColliders()
    {
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }
    }

    void DeactivateAllColliders()
    {
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }
    }

    public void Dead()
    {
        SetEnabled(true);
    }

    public void Alive()
    {
        SetEnabled(false);
    }

}
