using UnityEngine;

/// <summary>
/// A rock wall that rises, then sinks after timeActive seconds or when it is hit by a damage
/// object. After that it is destroyed 5 seconds later, giving the animation time to play.
/// </summary>
public class WallRockController : MonoBehaviour
{
    public float timeActive = 5;
    private bool isActive = true;

    [SerializeField]
    private ParticleSystem rockUp;
    [SerializeField]
    private ParticleSystem rockDown;
    [SerializeField]
    private Animator animator;

    private float timePast;


    private void Start()
    {
        rockUp.Play();

        Invoke("Death", timeActive);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<StandardDamage>())
        {
            // The projectile is removed only if it says so, but any StandardDamage hit brings the
            // wall down.
            if (other.GetComponent<StandardDamage>().destroyOnCollision) Destroy(other.gameObject);

            Death();
        }

        if (other.GetComponent<StandardDamageRayCast>()) Death();
    }

    public void Death()
    {
        if(isActive)
        {
            // The isActive guard makes the sinking run once. CancelInvoke drops the pending timed
            // Death when a hit arrives first.
            CancelInvoke();
            isActive = false;

            animator.SetBool("Down", true);
            rockDown.Play();
            Destroy(gameObject, 5);
        }        
    }
}
