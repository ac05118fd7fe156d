/*
 * Turns off emission on every particle system in this object and its children at Awake. One frame
 * later it turns emission back on and restarts them all.
 */
using UnityEngine;
using System.Collections;

//Unity Shuriken have a bug when using multiple Particle System
//Disabling and then enabling the system fix the problem
//This script is used in ShurikenThreadFix prefab but you can use it in any effect in your game
public class CFX_ShurikenThreadFix : MonoBehaviour
{
	void Awake()
	{
		systems = GetComponentsInChildren<ParticleSystem>();

		foreach(ParticleSystem system in systems)
			system.enableEmission = false;

		StartCoroutine("WaitFrame");
	}

	/// <summary>
	/// Filled in Awake and read later by WaitFrame.
	/// </summary>
	ParticleSystem[] systems;

	IEnumerator WaitFrame()
	{
		// Yielding null resumes on the next frame, which is what spaces the disable and the
		// re-enable one frame apart.
		yield return null;
		
		foreach(ParticleSystem system in systems)
		{
			system.enableEmission = true;
			system.Play(true);
		}
	}
}
