/*
 * Ramps an AudioSource's volume linearly between minVolume and maxVolume over fadeDuration, in the
 * direction set by FadeIn or FadeOut. With no source assigned, it uses the main camera's source
 * and retries each frame until one exists.
 */
using UnityEngine;

public class MusicFade : MonoBehaviour
{
	public AudioSource source;
	private bool fadingIn = true;
	private float fadeTime;
	public float fadeDuration;
	public float minVolume;
	public float maxVolume = 1f;
	
	// Use this for initialization
	void Start ()
	{
		if(!source && Camera.main)
			source = Camera.main.audio;
		
		// Because fadingIn starts true, the fade begins already fully in.
		if(fadingIn)
			fadeTime = fadeDuration;
		else
			fadeTime = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(fadingIn)
			fadeTime = Mathf.Clamp(fadeTime + Time.deltaTime, 0f, fadeDuration);
		else
			fadeTime = Mathf.Clamp(fadeTime - Time.deltaTime, 0f, fadeDuration);
		
		float perc = fadeTime/fadeDuration;
		
		if(!source && Camera.main)
			source = Camera.main.audio;
		
		if(source)
			source.volume = Mathf.Lerp(minVolume, maxVolume, perc);
	}
	
	public void FadeIn()
	{
		fadingIn = true;
	}
	
	public void FadeOut()
	{
		fadingIn = false;
	}
}
