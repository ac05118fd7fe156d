/*
 * Tracks one player's health and shield. Damage empties the shield before it reaches health, and
 * the class also drives death, revive and heal effects, the UI bars and the events. Heal and death
 * requests go out through photonPlayerController, while Healing, Death and RegenarateHealth change
 * the values when they are called. Only the master client turns a lethal hit into a DeathData,
 * which lists who dealt damage in the last seven seconds. Death may start a revive timer, and
 * RegenarateHealth clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;

public class Health : MonoBehaviour
{
    [SerializeField]
    private PhotonPlayerController photonPlayerController;
    [SerializeField]
    private PlayerConfig _PlayerConfig;

    public float currentHealth;
    public float currentShield;
    public Animator anim;
    public float maxHealth = 100.0f;
    
    /// <summary>
    /// Owner names of recent hits in arrival order; each entry is removed about seven seconds after
    /// it was added.
    /// </summary>
    private List<string> _DamageList;
    public bool isDeath = false;

    private int PlayerLifes = 3;
    
    [SerializeField]
    private UnityEvent eventsWhenTakeDamage;
    [SerializeField]
    private UnityEvent eventsWhenHeal;
    [SerializeField]
    private UnityEvent eventsWhenDie;

  

    private float damageMultiplier = 1.0f;
    public ManagerUIGamePlay managerUI;
    private float maxShield = 50.0f;

    [SerializeField]
    private AudioClip _DamageSound;
    [SerializeField]
    private AudioClip _DeathSound;
    /// <summary>
    /// Starts full, e.g. 100 health and 50 shield, and looks up the gameplay canvas by the name
    /// CanvasPlayer, so that object must exist when the player is created.
    /// </summary>
    public void Awake()
    {
        currentHealth = maxHealth;
        currentShield = maxShield;
        _DamageList = new List<string>();
        isDeath = false;
        managerUI = GameObject.Find("CanvasPlayer").GetComponent<ManagerUIGamePlay>();

    }
    /// <summary>
    /// Does not change health itself; the amount is passed to photonPlayerController.HealingAction.
    /// </summary>
    public void Heal(int _Amount)
    {

        photonPlayerController.HealingAction(_Amount);
       
       
    }

    /// <summary>
    /// Adds only while below the maximum, then clamps: at 90 health a heal of 25 gives 115, clamped
    /// to 100. At full health nothing is added, but the UI refresh and heal events still run.
    /// </summary>
    public void Healing(int _Amount)
    {
        if (currentHealth < maxHealth)
        {
            currentHealth += _Amount;
        }

        if (currentHealth > maxHealth)
        {
            currentHealth = maxHealth;
        }
        UpdateUI();
        eventsWhenHeal.Invoke();
    }

    public bool isAlive()
    {
        return (!isDeath);
    }

    public bool HasLifes()
    {
        return (PlayerLifes > 0);
    }

    private void UpdateUI()
    {
        // Bars are drawn only for the locally owned player; fill is a 0 to 1 ratio, e.g. 20 shield
        // out of 50 gives 0.4.
        if (photonPlayerController._IsMine())
        {
            managerUI.imgShield.fillAmount = currentShield / maxShield;
            managerUI.imgHealth.fillAmount = currentHealth / maxHealth;
        }
    
    }

    public void SetDamageMultiplier(float GetMultiplier)
    {
        // Cancelling the pending reset means each new call restarts the five-second window, so an
        // earlier timer cannot cut it short.
        CancelInvoke("ResetDamageMultiplier");
        damageMultiplier = GetMultiplier;
        Invoke("ResetDamageMultiplier", 5.0f);
    }

    private void ResetDamageMultiplier()
    {
        damageMultiplier = 1.0f;
    }

    public void TakeDamage(Damage _DamageData)
    {
        if (!isDeath)
        {

            // aplicar potenciador de daño 
            _DamageData.DamageAmount *= damageMultiplier;
           
            FindObjectOfType<SoundManager>().PlaySound(_DamageSound, transform.position, true);


            // agregar al jugador si recibe daño

            AddToDamageRecord(_DamageData.DamageOwner);

            // Aplica el daño a las armadura 

            if (_DamageData.DamageAmount > currentShield)
            {
                // Shield absorbs first: with 50 shield, 70 damage empties it and leaves 20 for
                // health, while 30 damage leaves 20 shield and nothing for health.
                _DamageData.DamageAmount -= currentShield;
                currentShield = 0;
            }
            else
            {
                currentShield -= _DamageData.DamageAmount;
                _DamageData.DamageAmount = 0;
            }


            // A player already at zero takes no further health loss here.
            if (currentHealth > 0)
            {

                currentHealth -= _DamageData.DamageAmount;

                if (currentHealth <= 0)
                {
                    // Only the master client reports the death, so one DeathData is produced per
                    // kill; on other clients health just drops to zero here.
                    if (photonPlayerController._IsMaster())
                    {
                        DeathData _DeathData = new DeathData();
                      
                        _DeathData.DamageActors = CurrentPlayersInDamageRecord();
                        photonPlayerController.DeathAction(_DeathData);
                     }
                }
                else
                {
                    eventsWhenTakeDamage.Invoke();
                }
            }


            // Overkill is clamped so the bar never shows a negative value.
            if (currentHealth < 0)
            {
                currentHealth = 0;
            }
        }

        UpdateUI();
    }

    public void Death()
    {

        // Zeroes health and shield, plays the death animation on player and pet, and marks the
        // player dead at the end.
        FindObjectOfType<SoundManager>().PlaySound(_DeathSound, transform.position, false);




        isDeath = false;
        currentHealth = 0;
        currentShield = 0;
        if (anim != null)
        {
            anim.SetTrigger("Death");
        }
        if (!isDeath)
        {
            eventsWhenDie.Invoke();
        }
        if (_PlayerConfig.Pet)
        {
            _PlayerConfig.Pet.GetComponent<Animator>().SetTrigger("Death");
        }
     
        UpdateUI();
        isDeath = true;

    
       

        // Only DeathMatch schedules an automatic revive, ten seconds later.
        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.DeathMatch)
        {
            Invoke("ReviveThisPlayer", 10f);
        }
    }
    private void ReviveThisPlayer()
    {

        // Only the master client triggers the revive, and only while the player is still dead;
        // otherwise it checks again every three seconds until RegenarateHealth cancels the timer.
        if (photonPlayerController._IsMaster() && isDeath)
        {
            photonPlayerController.ReviveAction();
        }
        else
        {
            Invoke("ReviveThisPlayer", 3f);
        }
    }


    public void RegenarateHealth()
    {




        // Cancelling first stops a pending revive from firing after the player is already back.
        CancelInvoke("ReviveThisPlayer");
        isDeath = false;
        // The pet is deactivated around the reset and reactivated after it; ActivatePet(true) also
        // moves it back to its spawn point.
        _PlayerConfig.ActivatePet(false);

        GetComponent<ResetValues>().Reset();
        currentHealth = maxHealth;
        currentShield = maxShield;
        _PlayerConfig.ActivatePet(true);

        ResetAnimation();
        UpdateUI();
    }

    private void ResetAnimation()
    { 
        // Rebind returns the animator to its default state, and Update(0f) applies that pose at
        // once rather than on the next frame.
        GetComponent<Animator>().Rebind();
        GetComponent<Animator>().Update(0f);
    }

    private List<string> CurrentPlayersInDamageRecord()
    {
        List<string> Players = new List<string>();

        // Walks from newest to oldest and skips repeats, so the result is most recent first: [A,
        // B, A, C] gives [C, A, B].
        for (int i = (_DamageList.Count - 1); i > -1; i--)
        {

            if (!Players.Contains(_DamageList.ToArray()[i]))
            {
                Players.Add(_DamageList.ToArray()[i]);
            }
        }

        return (Players);
    }



    private void AddToDamageRecord(string _Actor)
    {

        _DamageList.Add(_Actor);
        // Each add schedules its own removal; because entries expire in the order they were added,
        // removing index 0 drops the oldest.
        Invoke("RemoveFromDamageRecord", 7f);
    }

    private void RemoveFromDamageRecord()
    {

        _DamageList.RemoveAt(0);
    }
}
