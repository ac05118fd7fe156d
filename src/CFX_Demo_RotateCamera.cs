/*
 * Orbits the camera around rotationCenter's position about the world up axis at speed degrees per
 * second.
 */
using UnityEngine;

//This script rotate the camera around it's axis

public class CFX_Demo_RotateCamera : MonoBehaviour
{

	public Transform rotationCenter;
	public float speed=30f;

	/// <summary>
	/// Static, so a single assignment pauses or resumes every instance.
	/// </summary>
	public static bool rotating = true;
	void Update ()
	{
		if(rotating)
		{ transform.RotateAround(rotationCenter.position,Vector3.up,speed*Time.deltaTime); }
	}
}
