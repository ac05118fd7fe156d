/*
 * Droptier describes one gacha reward: its weight, rank, sprite, id, quantity and particle effect.
 * FlipCard flips a card that has been given a Droptier through SetCard. Flip, or a click, runs the
 * rotation coroutine at most once per card. At 90 degrees the back is hidden, the front is shown,
 * and the drop's particle effect is spawned at the card, shrunk, and destroyed after five seconds.
 * GetDropBySprite searches GachaSystem's list and returns null when no image matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Droptier
{
    public string Name;
    /// <summary>
    /// This is a relative weight. The rolls compare a random draw against running sums of these
    /// weights, so they do not need to add up to one.
    /// </summary>
    public float Probability;
    public string Rank;
    public Sprite Image;
    public uint Id;
    public uint Quantity;
    public GameObject ParticleEffectPrefab; // Prefab del sistema de partículas

}

public class FlipCard : MonoBehaviour
{
    public GameObject cardFront;
    public GameObject cardBack;

    private bool coroutineAllowed;

    public bool facedUp;

    private Droptier currentDrop;

    // Start is called before the first frame update
    void Start()
    {
        cardFront.SetActive(false);
        coroutineAllowed = true;
        facedUp = false;
    }

    public Droptier GetDropBySprite(Sprite sprite)
    {

        foreach (Droptier drop in FindObjectOfType<GachaSystem>().dropSprites)
        {
            if (drop.Image == sprite)
            {
                return drop;
            }
        }
        return null;
    }

    public void OnMouseDown()
    {
        Flip();
    }

    public bool IsFacedUp()
    {
        return facedUp;
    }

    public void SetCard(Droptier drop)
    {
        currentDrop = drop;

    }
    public void Flip()
    {
        if (coroutineAllowed)
        {
            StartCoroutine(CalculateFlip());
        }
    }

    private IEnumerator CalculateFlip()
    {
        coroutineAllowed = false;
        // If the card is already face up, the coroutine ends at once but the flip stays locked.
        if (!facedUp)
        {
            //flip the card 180 degrees using a for loop
            for (float i = 0; i <= 180; i += 10)
            {
                transform.rotation = Quaternion.Euler(0, i, 0);
                //wait for a tiny fraction of a second
                if (i == 90)
                {
                    cardBack.SetActive(false);
                    cardFront.SetActive(true);
                    facedUp = true;
                    //Aparece el efecto de particulas
                    if (currentDrop != null && currentDrop.ParticleEffectPrefab != null)
                    {
                        GameObject particle = Instantiate(currentDrop.ParticleEffectPrefab, transform.position, Quaternion.identity);
                        ParticleSystem.MainModule main = particle.GetComponent<ParticleSystem>().main;
                        main.startSize = 0.5f; // Ajusta este valor según tus necesidades
                        Destroy(particle, 5f);
                    }
                    yield return new WaitForSeconds(0.01f);
                }
                yield return new WaitForSeconds(0.01f);
            }
        }
    }
}
