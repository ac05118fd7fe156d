/*
 * Tracks health against maxHealth, mirrors it on a slider and flashes a damage overlay for 0.3
 * seconds on every TakeDamage call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class health : MonoBehaviour
{
    public float currentHealth;
    public float maxHealth;
    public Slider healthSlider;
    public GameObject damageEffectUI;
    void Start()
    {
        healthSlider.maxValue = maxHealth;
        currentHealth = maxHealth;
        healthSlider.value = currentHealth;
    }

    public void TakeDamage(float value){
        // At or below zero, further hits skip subtraction and only call Death again.
        if (currentHealth <= 0) {
            Death();
        }
        else {
            currentHealth -= value;
            healthSlider.value = currentHealth;
            if (currentHealth <= 0) {
                Death();
            }
        }
        // Runs even when already dead, so the overlay still flashes.
        StartCoroutine(DamageEffect());
    }

    IEnumerator DamageEffect() {
        damageEffectUI.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        damageEffectUI.SetActive(false);
    }

    public void Death() {

    }
}
