/*
 * Fires the animator's "Start" trigger and then waits transitionTime seconds. LoadGame and
 * TransitionLoaded run the same steps, and neither coroutine does anything after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public Animator transition;
    public float transitionTime = 1f;

    public void LoadGame()
    {
        StartCoroutine(LoadLevel());
    }

    public void TransitionLoaded()
    {
        StartCoroutine(LoadTransition());
    }

    IEnumerator LoadLevel()
    {
        transition.SetTrigger("Start");

        yield return new WaitForSeconds(transitionTime);
    }

    IEnumerator LoadTransition()
    {
        transition.SetTrigger("Start");

        yield return new WaitForSeconds(transitionTime);
    }
}
