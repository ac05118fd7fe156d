/*
 * A single chest that shows a prompt while the local player stands in its trigger and opens when F
 * is pressed. The static OnChestInteraction event reports true on entering and false on leaving or
 * opening, which ChestManager uses to know whether the player is at a chest. Once opened, the
 * chest ignores later entries and exits, so it opens at most once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
    public delegate void ChestInteraction(bool playerInside);
    /// <summary>
    /// The event is static, so all chests share one invocation list, and a subscriber cannot tell
    /// which chest raised it.
    /// </summary>
    public static event ChestInteraction OnChestInteraction;

    public Text interactMessage;

    private Animator anim;
    private bool cofreAbierto = false;
    private bool playerInside = false;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        interactMessage.gameObject.SetActive(false);
    }

    // LateUpdate is called once per frame, after ChestManager's Update has read the same F press
    void LateUpdate()
    {

        // The key press alone would open every chest in the scene, so the flags limit it to an
        // unopened chest the player is standing in.
        if (Input.GetKeyDown(KeyCode.F) && !cofreAbierto && playerInside)
        {
            anim.SetTrigger("AbrirCofre");
            interactMessage.gameObject.SetActive(false);
            cofreAbierto = true;
            // Clearing playerInside and raising false makes listeners treat the player as gone,
            // even while they are still inside the trigger.
            playerInside = false;
            OnChestInteraction?.Invoke(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Only a player whose controller reports _IsMine() counts, so other players passing
            // through do not show this client's prompt.
            if (other.GetComponentInParent<PhotonPlayerController>()._IsMine()) {

                if (!cofreAbierto)
                {
                    playerInside = true;
                    interactMessage.gameObject.SetActive(true);
                    interactMessage.text = "Press 'F' to open the chest";
                    OnChestInteraction?.Invoke(true);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (other.GetComponentInParent<PhotonPlayerController>()._IsMine())
            {
                if (!cofreAbierto)
                {
                    playerInside = false;
                    interactMessage.gameObject.SetActive(false);
                    interactMessage.text = "Press 'F' to open the chest";
                    OnChestInteraction?.Invoke(false);
                }
            }
        }
    }
}
