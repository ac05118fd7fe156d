/*
 * Checks at scene start whether the LocalData object reports a logged-in user. If so, it connects
 * to Photon when not yet ready, swaps the login view for the menu, and hands this scene's
 * character, pet and weapon menus to DataUser before asking it to load the saved data.
 */
using UnityEngine;
using Photon.Pun;

public class ManagerMainScene : MonoBehaviour
{
    public GameObject LocalSetings;
    [Header("ManagerData")]
    public CharacterMenu _CharacterMenu;
    public PetMenu _PetMenu;
    public WeaponMenu _WeaponMenu;

    public GameObject Login;
    public GameObject Menu;
    private void Start()
    {
        LocalSetings = GameObject.FindGameObjectWithTag("LocalData");

        ValidateLogin();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The three menu references must be assigned before LoadCurrenData, which is why that call
    /// runs last.
    /// </summary>
    void SetInventary()
    {
        LocalSetings.GetComponent<DataUser>()._CharacterMenu = _CharacterMenu;
        LocalSetings.GetComponent<DataUser>()._PetMenu = _PetMenu;
        LocalSetings.GetComponent<DataUser>()._WeaponMenu = _WeaponMenu;
        LocalSetings.GetComponent<DataUser>().LoadCurrenData();
    }

    void ValidateLogin()
    {
        if (LocalSetings.GetComponent<DatabaseManager>().isLogin)
        {
            if(!PhotonNetwork.IsConnectedAndReady)
            {
                PhotonNetwork.ConnectUsingSettings();
            }

            Login.gameObject.SetActive(false);
            Menu.SetActive(true);
            SetInventary();
        }
    }
}
