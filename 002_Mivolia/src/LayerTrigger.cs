/*
 * When the player enters, fades one set of audio layers up and another set down over fadeInTime,
 * following an eased curve. OnTriggerEnter snapshots the outgoing layers' volumes and flags every
 * layer. Update then blends each flagged layer toward its per-index target scaled by maxVolume,
 * and clears the flag once the fade time is reached. With deactivateOnTrigger set, only the first
 * entry starts a fade.
 */
using UnityEngine;

public class LayerTrigger : MonoBehaviour
{
	public AudioSource[] layerIn;
	public AudioSource[] layerOut;
	public float[] layerInVolume;
	public float[] layerOutVolume;
	public float fadeInTime = 3.0f;
	public bool deactivateOnTrigger = false;
	public float maxVolume = 1.0f;
	private float curFadeTime;
	private float totalFadeTime;
	private bool[] turnOn;
	private bool[] turnOff;
	private bool fadeIn;
	private bool alreadyOn = false;
	private float[] oldValues;
	
	// Use this for initialization
	void Start ()
	{
		// Caps maxVolume at 1; values below 1 are kept as they are.
		if(maxVolume >= 1f)
			maxVolume = 1f;
		
		turnOn = new bool[layerIn.Length];
		turnOff = new bool[layerOut.Length];
		oldValues = new float[layerOut.Length];
		
		totalFadeTime = fadeInTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		curFadeTime = Mathf.Clamp(curFadeTime + Time.deltaTime, 0, totalFadeTime);
		float perc = curFadeTime/totalFadeTime;
		
		// Squaring the progress makes the fade start slowly: halfway through the fade, perc is
		// 0.25.
		perc *= perc;
		
		for(int i = 0; i < layerIn.Length; i++)
		{
			if(turnOn[i])
			{
				layerIn[i].volume = Mathf.Lerp(layerIn[i].volume, layerInVolume[i] * maxVolume, perc);
				
				if(curFadeTime == totalFadeTime)
					turnOn[i] = false;
			}
		}
		
		for(int i = 0; i < layerOut.Length; i++)
		{
			if(turnOff[i])
			{
				layerOut[i].volume = Mathf.Lerp(oldValues[i], layerOutVolume[i] * maxVolume, perc);
				print(layerOut[i].name + " " + layerOut[i].volume);
				
				if(curFadeTime == totalFadeTime)
					turnOff[i] = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			if(!deactivateOnTrigger || (deactivateOnTrigger && !alreadyOn))
			{
				fadeIn = true;
				alreadyOn = true;
				
				curFadeTime = 0;
				
				for(int i = 0; i < turnOn.Length; i++)
				{
					turnOn[i] = true;
				}
				
				for(int i = 0; i < turnOff.Length; i++)
				{
					turnOff[i] = true;
					oldValues[i] = layerOut[i].volume;
				}
			}
		}
	}
}
