/*
 * Holds the four menu roots that other scripts switch between. At Start it leaves only the
 * character menu visible.
 */
using UnityEngine;

public class DemoUIManager : MonoBehaviour
{
    public GameObject characterMenuObject;
    public GameObject inugiMenuObject;
    public GameObject loginMenuObject;
    public GameObject loadingUIObject;

    void Start()
    {
        characterMenuObject.SetActive(true);
        inugiMenuObject.SetActive(false);
        loginMenuObject.SetActive(false);
        loadingUIObject.SetActive(false);
    }
}
