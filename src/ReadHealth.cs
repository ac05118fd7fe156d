/*
 * Shows the assigned bossAttack's health and stun values on two sliders, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadHealth : MonoBehaviour
{
    public bossAttack BA;
    public Slider slidedrHealth;
    public Slider slidedrStun;

    private void Awake()
    {
        slidedrHealth.maxValue = BA.maxHealth;
        slidedrStun.maxValue = BA.stunTolerance;
    }
    private void Update()
    {
        slidedrHealth.value = BA.health;
        slidedrStun.value = BA.currentStunTolerance;
        // Reset each frame, so a changed stunTolerance rescales the bar.
        slidedrStun.maxValue = BA.stunTolerance;
    }
}
