/*
 * Moves its AudioSource's volume linearly toward a target over a given time. increaseVolume and
 * decreaseVolume record the start volume and a per-second rate. Each sets its own direction flag
 * and clears the other, so a newer call replaces any fade in progress. Update applies the rate
 * each frame until the timer drops below zero, then snaps the volume to the target.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
	private AudioSource source;
	private bool increasing;
	private bool decreasing;
	
	private float fadeTime;
	private float fadeTimer;
	private float startVolume;
	private float targetVolume;
	private float volumeChangePerSecond;
	
	// Use this for initialization
	void Start ()
	{
		increasing = false;
		decreasing = false;
		source = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(increasing)
		{
			if(fadeTimer >= 0f)
			{
				fadeTimer -= Time.deltaTime;
				source.volume += volumeChangePerSecond * Time.deltaTime;
			}
			else
			{
				increasing = false;
				source.volume = targetVolume;
			}
		}
		
		if(decreasing)
		{
			if(fadeTimer >= 0f)
			{
				fadeTimer -= Time.deltaTime;
				source.volume -= volumeChangePerSecond * Time.deltaTime;
			}
			else
			{
				decreasing = false;
				source.volume = targetVolume;
			}
		}
	}
	
	public void increaseVolume(float targetVolume, float fadeTime)
	{
		this.fadeTime = fadeTime;
		fadeTimer = fadeTime;
		this.targetVolume = targetVolume;
		startVolume = source.volume;
		
		// For example, going from 0.2 to 0.8 over 2 seconds gives 0.3 per second.
		volumeChangePerSecond = (targetVolume - startVolume) / fadeTime;
		
		decreasing = false;
		increasing = true;
	}
	
	public void decreaseVolume(float targetVolume, float fadeTime)
	{
		this.fadeTime = fadeTime;
		fadeTimer = fadeTime;
		this.targetVolume = targetVolume;
		startVolume = source.volume;
		
		volumeChangePerSecond = (startVolume - targetVolume) / fadeTime;
		
		increasing = false;
		decreasing = true;
	}
}
