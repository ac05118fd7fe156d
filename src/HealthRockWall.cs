/*
 * Keeps a wall's health and fires the inspector-assigned damage, heal and death events. Heal and
 * TakeDamage both clamp health to the 0–maxHealth range, and Death raises the die event only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Photon.Pun;
using TMPro;

public class HealthRockWall : MonoBehaviour
{
    public float maxHealth = 100;
    public float currentHealth;
    public Animator anim;
    public bool isDeath;

    [SerializeField]
    private UnityEvent eventsWhenTakeDamage;
    [SerializeField]
    private UnityEvent eventsWhenHeal;
    [SerializeField]
    private UnityEvent eventsWhenDie;

    public void  Awake()
    {
        // Health starts full on Awake, so a maxHealth set in the inspector is the starting value.
        currentHealth = maxHealth;
        isDeath = false;
    }
    public void Heal(int amout)
    {
        if(currentHealth < maxHealth) currentHealth += amout;
        if(currentHealth > maxHealth) currentHealth = maxHealth;

        eventsWhenHeal.Invoke();
    }
   
    /// <summary>
    /// Example: at 30, TakeDamage(50) goes to -20, calls Death, and is then clamped to 0. A later
    /// hit finds health at 0, skips the subtraction and calls Death again.
    /// </summary>
    public void TakeDamage(int amout)
    {
        if(currentHealth > 0) currentHealth -= amout;

        if(currentHealth <= 0)
        {
            Death();
        }else
            eventsWhenTakeDamage.Invoke();

        if (currentHealth < 0) currentHealth = 0;
    }
    private void Death()
    {
        if (anim != null)
            anim.SetTrigger("Death");

        // The guard keeps eventsWhenDie to a single call, while the animator trigger is set on
        // every call.
        if (!isDeath) eventsWhenDie.Invoke();

        isDeath = true;
    }
}
