/*
 * Stops this particle system and its children a set time after each enable. It then disables any
 * CFX3_Demo_Translate on the same object so the stopped effect no longer moves.
 */
using UnityEngine;

//This script automatically stop looped effects after [effectDuration] seconds.
//It's very usefull for Shuriken effects which must loop in the showrooms but not in your game!
[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{

	public float effectDuration = 2.5f; //Time in seconds before stop
	
	private float d;

	void OnEnable()
	{
		d=effectDuration;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Once d drops to zero or below it stays there, so the stop runs only once per enable.
		if(d>0)
		{
			d-=Time.deltaTime;
			if(d<=0)
			{
				GetComponent<ParticleSystem>().Stop(true);

				//Only for effects with the demo translate script.
				CFX3_Demo_Translate demoTranslate=gameObject.GetComponent<CFX3_Demo_Translate>();
				if(demoTranslate!=null)
				{
					demoTranslate.enabled=false;
				}
			}
		}
	}
}
