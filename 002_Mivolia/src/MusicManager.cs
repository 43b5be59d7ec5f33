/*
 * Scales its child AudioSources by volume once at start. It also pushes the current volume to
 * every MusicTrigger in the scene as that trigger's maxVolume, and does so again whenever volume
 * changes.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public float volume = 1f;
	private float curVolume;
	private AudioSource[] musicLayers;
	private MusicTrigger[] layerTriggers;
	
	// Use this for initialization
	void Start ()
	{
		curVolume = volume;
		
		musicLayers = gameObject.GetComponentsInChildren<AudioSource>();
		
		layerTriggers = (MusicTrigger[])FindObjectsOfType(typeof(MusicTrigger));
		
		foreach(AudioSource s in musicLayers)
		{
			s.volume = s.volume * curVolume;
		}
		
		UpdateLayerTriggers();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Clamped each frame so inspector edits stay within 0 to 1 before the comparison.
		volume = Mathf.Clamp(volume, 0, 1);
		
		if(curVolume != volume)
		{
			curVolume = volume;
			UpdateLayerTriggers();
		}
	}
	
	private void UpdateLayerTriggers()
	{
		foreach(MusicTrigger trigger in layerTriggers)
		{
			trigger.maxVolume = curVolume;
		}
	}
}
