/*
 * Drives the in-match HUD: the pause menu toggle, health and shield bars, KDA, score and weapon
 * text, and the ways out of a match. Both exits leave the Photon room first. LeaveGame then quits
 * the application, while GoToMenu pauses the match music and starts a coroutine that, after a
 * real-time delay, shows the loading view and loads the DemoMenu scene. The cam and img pair is
 * hidden at start and shown again only on the way back to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class ManagerUIGamePlay : MonoBehaviour
{
    #region Privados

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private RawImage img;

    #endregion

    [Header("Health-Shield")]
    public Image imgHealth;
    public Image imgShield;

    public float health;
    public float shield;

    #region Metodos

    private void Start()
    {
        AudioManager.instance.Play("MatchTheme");
        cam.gameObject.SetActive(false);
        img.gameObject.SetActive(false);
    }

    public void LeaveGame()
    {
        if (PhotonNetwork.InRoom)
        {
            Debug.Log("Desconectando de la sala...");

            // Abandonar la sala actual
            PhotonNetwork.LeaveRoom(true);

            // After the leave request, the room's player count is checked; with one player left,
            // the room is closed, hidden from the lobby and given a short empty-room time to live.
            if (PhotonNetwork.CurrentRoom.PlayerCount == 1) // Si soy el último en salir
            {
                Debug.Log("La sala está vacía. Cerrando la sala...");
                PhotonNetwork.CurrentRoom.IsOpen = false; // Cierra la sala
                PhotonNetwork.CurrentRoom.IsVisible = false; // Oculta la sala del lobby
                PhotonNetwork.CurrentRoom.EmptyRoomTtl = 5; // Tiempo antes de cerrar definitivamente

            }
            else
            {
                Debug.Log("La sala tiene otros jugadores. Manteniéndola abierta...");
            }
        }
        else
        {
            Debug.Log("No estás en una sala de Photon.");
        }

        // Quits whether or not a room was joined.
        Application.Quit();
    }

    public void Continue()
    {
        MenuButtonPressed();
    }

    public void GoToMenu()
    {
        AudioManager.instance.Pause("MatchTheme");
        AudioManager.instance.Pause("BossTheme");

        if (PhotonNetwork.InRoom)
        {
            Debug.Log("Desconectando de la sala...");

            // Abandonar la sala actual
            PhotonNetwork.LeaveRoom(true);

            if (PhotonNetwork.CurrentRoom.PlayerCount == 1) // Si soy el último en salir
            {
                Debug.Log("La sala está vacía. Cerrando la sala...");
                PhotonNetwork.CurrentRoom.IsOpen = false; // Cierra la sala
                PhotonNetwork.CurrentRoom.IsVisible = false; // Oculta la sala del lobby
                PhotonNetwork.CurrentRoom.EmptyRoomTtl = 5; // Tiempo antes de cerrar definitivamente

            }
            else
            {
                Debug.Log("La sala tiene otros jugadores. Manteniéndola abierta...");
            }
        }
        else
        {
            Debug.Log("No estás en una sala de Photon.");
        }

        StartCoroutine(LeavingRoom());
    }

    /// <summary>
    /// Waits 1.5 unscaled seconds, so the delay still passes when Time.timeScale is 0, for example
    /// while paused.
    /// </summary>
    IEnumerator LeavingRoom()
    {
        yield return new WaitForSecondsRealtime(1.5f);

        AudioManager.instance.Pause("MatchTheme");
        AudioManager.instance.Pause("BossTheme");

        _LoadingMenu.SetActive(true);
        cam.gameObject.SetActive(true);
        img.gameObject.SetActive(true);
        SceneManager.LoadScene("DemoMenu");
    }

    public void MenuButtonPressed()
    {
        // Toggling is ignored once MatchManager reports that the game no longer continues.
        if (FindObjectOfType<MatchManager>().GameContinues())
        {
            _MenuObject.SetActive(!_MenuObject.activeSelf);
            Cursor.visible = _MenuObject.activeSelf;

            if (FindObjectOfType<SpawnPlayers>()._CurrentPlayer)
            {
                // Local input is switched off while the menu is open and back on when it closes;
                // this is skipped when no current player exists.
                FindObjectOfType<SpawnPlayers>()._CurrentPlayer.GetComponentInChildren<InputLocal>().SetControllerStatus(!_MenuObject.activeSelf);
            }

            // The cursor is unlocked on both open and close; only its visibility follows the menu.
            Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// Subtracts damage/100 from health and shows the result on imgHealth; for example, health 1
    /// and damage 25 give 0.75. Image.fillAmount is clamped to 0..1, so any result at or below zero
    /// reads back as 0 and refills the bar to 1, while the field keeps the lower value.
    /// </summary>
    public void Shield(float damage)
    {
        health = health - (damage / 100);
        imgHealth.fillAmount = health;

        if (imgHealth.fillAmount == 0)
        {
            imgHealth.fillAmount = 1;
        }
    }

    /// <summary>
    /// Same arithmetic as Shield, applied to the shield field and imgShield.
    /// </summary>
    public void Health(float damage)
    {
        shield = shield - (damage / 100);
        imgShield.fillAmount = shield;

        if (imgShield.fillAmount == 0)
        {
            imgShield.fillAmount = 1;
        }
    }

    #endregion
    #region Weapon

    [Header("Weapon")]
    public TextMeshProUGUI textCurrentWeapon;
    public TextMeshProUGUI textCurrentAmmount;

    public string currentWeapon;
    public int ammount;

    #endregion
    #region Statistics

    [Header("Statistics")]
    public TextMeshProUGUI textKDA;
    public TextMeshProUGUI textScore;
    public TextMeshProUGUI timeGame;

    public RawImage miniMapa;

    #endregion
    #region PowerPet

    [Header("PowerPet")]
    public GameObject buttonPowerPet;
    public Image imgPowerPet;

    #endregion

    #region UI_Enter

    public void UpdateKDA(int K, int D, int A)
    {
        // Formats the values as kills|deaths|assists, for example 3|1|2.
        textKDA.text = K.ToString() + "|" + D.ToString() + "|" + A.ToString();
    }

    public void SetScore(int MyTeamScore, int OtherTeamScore)
    {
        // The two scores are joined with no separator and told apart only by colour: 5 and 3 show
        // as a green 5 next to a red 3.
        textScore.text = "<color=green>" + MyTeamScore.ToString() + "</color><color=red>" + OtherTeamScore.ToString() + "</color>";
    }

    public void ChangeWeapon(string currentWeapon)
    {
        // The parameter hides the currentWeapon field, so only the label changes and the field
        // keeps its value.
        textCurrentWeapon.text = currentWeapon;
    }

    #endregion

    public GameObject _MenuObject;
    public GameObject _LoadingMenu; 
    public AudioSource soundScene;
}
