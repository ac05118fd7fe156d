/*
 * Runs the demo menu. On start it shows the saved address, hides the log-out and quit overlays and
 * wires the buttons, then treats each child of this object as a page and shows one at a time.
 * currentPanelIndex is the state that ContinueToNextPanel and BackToFirstPanel move and that
 * ShowPanel renders. The animator's isActive flag follows whether the first page has been left.
 * The remaining public methods open web pages or load the Gacha scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;
public class ManagerDemoMenu : MonoBehaviour
{
    public Animator anim;

    private int currentPanelIndex;
    private GameObject[] panels;

    public Button logOutAndQuit;
    public Button quitGame;

    public Button cancelLeave;
    public Button cancelLogOut;

    public GameObject panelLogOutAndQuit;
    public GameObject leaveGame;
    public GameObject logOut;

    public Text myAddrText;

    private void Start()
    {
        gameObject.SetActive(true);

        myAddrText.text = PlayerPrefs.GetString("MyAddress");

        anim.GetComponent<Animator>();

        panelLogOutAndQuit.SetActive(false);
        leaveGame.SetActive(false);
        logOut.SetActive(false);

        cancelLeave.onClick.AddListener(DeactivatePanels);
        cancelLogOut.onClick.AddListener(DeactivatePanels);

        // Each trigger button opens the shared overlay first and then its own frame; the cancel
        // buttons close the overlay and both frames through DeactivatePanels.
        logOutAndQuit.onClick.AddListener(ActivateLogOutPanel);
        logOutAndQuit.onClick.AddListener(LogOutFrame);
        quitGame.onClick.AddListener(ActivateLogOutPanel);
        quitGame.onClick.AddListener(LeaveGameFrame);

        // Obtiene todos los paneles hijos
        panels = new GameObject[transform.childCount];
        // Children are read in hierarchy order, so page numbers follow sibling order;
        // currentPanelIndex is still 0 here, which makes the first child the opening page.
        for (int i = 0; i < transform.childCount; i++)
        {
            panels[i] = transform.GetChild(i).gameObject;
        }

        // Activa el primer panel al inicio
        ShowPanel(currentPanelIndex);
    }

    public void GoToWebPage()
    {
        Application.OpenURL("https://www.studio-site.example");
    }

    public void GoToTwitter()
    {
        Application.OpenURL("https://bento.me/studio-profile");
    }

    public void GoToVideo()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=dQw4w9WgXcQ&ab_channel=RickAstley");
    }

    public void GoToGacha()
    {
        // Pauses the character-selection theme before switching to the Gacha scene.
        AudioManager.instance.Pause("CharacterSelectionTheme");
        SceneManager.LoadScene("Gacha");
    }

    public void ContinueToNextPanel()
    {
        // Clamped to the last page: with 3 pages, index 2 stays at 2 instead of running past the
        // array.
        currentPanelIndex = Mathf.Min(currentPanelIndex + 1, panels.Length - 1);
        ShowPanel(currentPanelIndex);

        anim.SetBool("isActive", true);
    }

    public void BackToFirstPanel()
    {
        currentPanelIndex = 0; // Vuelve al primer panel
        ShowPanel(currentPanelIndex);

        anim.SetBool("isActive", false);
    }

    /// <summary>
    /// Activates only the child at index and deactivates the rest; an index outside the array hides
    /// every page.
    /// </summary>
    private void ShowPanel(int index)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(i == index);
        }
    }

    public void ActivateLogOutPanel()
    {
        panelLogOutAndQuit.SetActive(true);
    }

    public void DeactivatePanels()
    {
        panelLogOutAndQuit.SetActive(false);

        if (leaveGame.activeSelf)
        {
            leaveGame.SetActive(false);
        }

        if (logOut.activeSelf)
        {
            logOut.SetActive(false);
        }
    }

    public void LogOutFrame()
    {
        logOut.SetActive(true);
    }

    public void LeaveGameFrame()
    {
        leaveGame.SetActive(true);
    }
}
