/*
 * Switches from the character menu and main camera to the Inugi menu and its own camera, which
 * Start keeps hidden until then.
 */
using UnityEngine;

public class CameraToInugiSelection : MonoBehaviour
{
    [SerializeField] private DemoUIManager manager;
    public GameObject inugiCam;
    public GameObject mainCam;

    private void Start()
    {
        inugiCam.SetActive(false);
    }

    public void GoToInugiSelection()
    {
        manager.characterMenuObject.SetActive(false);
        manager.inugiMenuObject.SetActive(true);
        inugiCam.SetActive(true);
        // Tag MainCamera
        inugiCam.tag = "MainCamera";
        // Retagging before the old camera is disabled lets Camera.main resolve to the Inugi
        // camera.
        mainCam.SetActive(false);
    }
}
