/*
 * Moves a demo effect every frame along a local axis after giving it a random starting
 * orientation.
 */
using UnityEngine;

//This script just makes the attached GameObject move (the speed parameter), and rotate (different kind of rotations).
//It is made for the demo effects.
//You may use it in your game, but you don't have to.
public class CFX3_Demo_Translate : MonoBehaviour
{

	public float speed=30f; //Translation speed
	public Vector3 rotation = Vector3.forward; //Choose here if the effect should randomly rotate around each axis. All activated randomly is a nice value
	public Vector3 axis = Vector3.forward; //Choose here if the effect should move forward or upwards
	public bool gravity;

	private Vector3 dir;

	void Start ()
	{
		//(Random rotation on the chosen axis).
		dir=new Vector3(Random.Range(0f,360f),Random.Range(0f,360f),Random.Range(0f,360f));
		// Scale multiplies each component, so rotation acts as a per-axis mask. With the default
		// (0,0,1), only z keeps its random 0–360 angle.
		dir.Scale(rotation);
		transform.localEulerAngles=dir;
	}

	/// <summary>
	/// Distance is scaled by deltaTime, so speed is in units per second: 30 moves the effect 30
	/// units along axis each second in its own space.
	/// </summary>
	void Update ()
	{
		//Translate the effect
		transform.Translate(axis*speed*Time.deltaTime,Space.Self);
	}
}
