/*
 * Once enabled, checks every half second whether the particle system or any of its children still
 * has live particles. When none remain, it deactivates the object or destroys it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script automatically destroy the gameobject when all the shuriken Particle Systems are no more alive
/// Attach this to your root GameObject
/// You must have only shuriken Particle Systems or already gameobjects in him else it will try to destroy them too
/// </summary>
[RequireComponent (typeof (ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{

	public bool OnlyDeactivate;


	IEnumerator CheckIfAlive()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			// Passing true to IsAlive includes child systems, so the object stays until every
			// nested system has finished.
			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if(OnlyDeactivate)
					gameObject.SetActive(false);
				else
					Destroy(gameObject);
				// Ends the coroutine so the object acts only once. A later enable starts a new
				// check through OnEnable.
				break;
			}
		}
	}

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
}
