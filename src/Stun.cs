using UnityEngine;

/// <summary>
/// On trigger entry from player- or pet-tagged colliders, reads current and maximum health from
/// their Health component into locals.
/// </summary>
public class Stun : MonoBehaviour
{
    public int healAmount;
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Pets")
        {
            var currenteCharacterHealth = other.gameObject.GetComponent<Health>().currentHealth;
            var maxHealthCharacter = other.gameObject.GetComponent<Health>().maxHealth;
        }

    }
    




}
