/*
 * Destroys its object on the first frame it has no child transforms, including the very first
 * frame if it starts empty.
 */
using UnityEngine;

/// <summary>
/// This script destroy automatically the attached gameobject when there are no more gameobjects in it
/// </summary>
public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if(transform.childCount==0)
			Destroy(gameObject);
	}
}
