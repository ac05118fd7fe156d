/*
 * Flips a clicked card face up with a stepped rotation coroutine. At the halfway point it swaps
 * the back for the front and spawns the particle prefab that GachaManager currently holds. A card
 * flips at most once, because the flag that gates the coroutine is cleared when the coroutine
 * starts and is never set again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Card : MonoBehaviour
{
    public GameObject cardFront;
    public GameObject cardBack;

    private bool coroutineAllowed;

    public bool facedUp;

    // Start is called before the first frame update
    void Start()
    {
        cardFront.SetActive(false);
        coroutineAllowed = true;
        facedUp = false;
    }

    public void OnMouseDown()
    {
        if (coroutineAllowed)
        {
            StartCoroutine(CalculateFlip());
        }
    }

    public bool IsFacedUp()
    {
        return facedUp;
    }

    private IEnumerator CalculateFlip()
    {
        // Cleared before any yield, so clicks during the animation start no second coroutine.
        coroutineAllowed = false;
        if (!facedUp)
        {
            //flip the card 180 degrees using a for loop
            for (float i = 0; i < 180; i += 10)
            {
                // The angle steps through 0, 10 … 170, so the card stops ten degrees short of a
                // full half turn.
                transform.rotation = Quaternion.Euler(0, i, 0);
                //wait for a tiny fraction of a second
                if (i == 90)
                {
                    cardBack.SetActive(false);
                    cardFront.SetActive(true);
                    facedUp = true;
                    //Aparece el efecto de particulas
                    GameObject particlePrefab = FindObjectOfType<GachaManager>().GetCurrentParticlePrefab();
                    // This is a fixed world position, not the card's own, so every card's effect
                    // appears at the same spot.
                    Vector3 particlePosition = new Vector3(-0.15f, 2.41f, -2.911f);
                    GameObject particle = Instantiate(particlePrefab, particlePosition, Quaternion.identity);                  
                    Destroy(particle, 7f);
                }
                yield return new WaitForSeconds(0.01f);
            }
            
        }
    }
}
