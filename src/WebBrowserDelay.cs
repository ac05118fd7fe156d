/*
 * Shows BackgroundImage at start and hides it again after a three-second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebBrowserDelay : MonoBehaviour
{
    public GameObject BackgroundImage;

    private void Start()
    {
        BackgroundImage.SetActive(true);
        StartCoroutine(DelayCharger());
    }

    public IEnumerator DelayCharger()
    {
        // This is scaled time, so a timeScale of 0 keeps the image on screen.
        yield return new WaitForSeconds(3);

        BackgroundImage.SetActive(false);
    }
}
