using UnityEngine;

/// <summary>
/// Plays clips on one AudioSource at a time, fading out the current clip and then fading in the
/// next over totalTransitionTime seconds.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public enum AudioPlayerTransitionFade
	{
		None,
		LinearFade,
		EaseInFade
	}
	
	private enum State
	{
		Playing,
		TransitioningOff,
		TransitioningOn
	}
	
	public float totalTransitionTime = 1.0f;
	
	private AudioClip nextClip;
	private AudioSource nextAudioSource;
	private float curVolume;
	private float curTransitionTime;
	private AudioSource audioSource;
	public AudioPlayerTransitionFade transitionFade;
	private State state;
	private float audioTime;
	
	public bool IsPlaying
	{
		get
		{
			return audioSource.isPlaying;
		}
	}
	
	void Start ()
	{
		// The legacy audio property returns this object's AudioSource, so one is added when
		// missing and later reads of audio find it.
		if(!audio)
		{
			gameObject.AddComponent<AudioSource>();
		}
		
		if(!audioSource)
		{
			audioSource = audio;
			audioSource.playOnAwake = false; //Need to manually turn off the "play on load" for all AudioSources to be controlled by this script.
			audioSource.loop = false;
		}
		
		// curVolume is the full volume that every fade scales from and returns to.
		curVolume = audio.volume;
		
		state = State.Playing;
	}
	
	void Update ()
	{
		switch(state)
		{
		case State.Playing:
			// While playing, any volume left over from a fade is snapped back to curVolume.
			if(audioSource.volume != curVolume)
			{
				audioSource.volume = curVolume;
			}
			
			break;
		case State.TransitioningOff:
			curTransitionTime += Time.deltaTime;
			// When the fade-out ends, the next clip starts with curTransitionTime at its maximum,
			// and TransitioningOn counts it back down to zero.
			if(curTransitionTime >= totalTransitionTime)
			{
				curTransitionTime = totalTransitionTime;
				
				if(nextClip)
				{
					if(nextAudioSource)
					{
						audioSource = nextAudioSource;
					}
					else
					{
						audioSource = audio;
					}
					
					audioSource.volume = curVolume;
					audioSource.Stop();
					audioSource.clip = nextClip;
					audioSource.Play();
					// Position is reset after Play so the clip always starts from the beginning.
					audioSource.time = 0;
					
					state = State.TransitioningOn;
				}
				else
				{
					// With no next clip, a fade-out simply stops playback.
					audioSource.Stop();
					state = State.Playing;
				}
			}
			
			TransitionFade();
			
			break;
		case State.TransitioningOn:
			curTransitionTime -= Time.deltaTime;
			if(curTransitionTime <= 0)
			{
				curTransitionTime = 0;
				audioSource.volume = curVolume;
				state = State.Playing;
			}
			
			TransitionFade();
			
			break;
		}
	}
	
	private void TransitionFade()
	{
		//Determines the percent through the transition that we are, with 1 being the transition is done and 0 being it just began.
		float percent = curTransitionTime/totalTransitionTime;
		switch(transitionFade)
		{
		case AudioPlayerTransitionFade.None:
		
		//Linear fade sets the volume to the curVolume * the percent, meaning it moves at a constant speed.
		break;
		case AudioPlayerTransitionFade.LinearFade:
			// Example: with curVolume 1 and percent 0.25, volume is 0.75.
			audioSource.volume = curVolume * (1 - percent);
		
		break;
		//Moves volume with an ease in, so it appears to start slowly move to 0.
		case AudioPlayerTransitionFade.EaseInFade:
			//Gets percent^2.
			percent = percent*percent;
			//Uses the squared percent for the volume calc.
			audioSource.volume = curVolume * (1 - percent);
		
		break;
		}
	}
	
	public void Play()
	{
		Play(audioSource.clip, audioSource, totalTransitionTime);
	}
	
	public void Play(float time)
	{
		Play(audioSource.clip, audioSource, time);
	}
	
	public void Play(AudioClip clip)
	{
		Play(clip, null, totalTransitionTime);
	}
	
	public void Play(AudioClip clip, AudioSource source)
	{
		Play(clip, source, totalTransitionTime);
	}
	
	public void Play(AudioClip clip, float time)
	{
		Play(clip, null, time);
	}
	
	/// <summary>
	/// A time of zero or less skips fading and switches clips at once; a null source falls back to
	/// this object's AudioSource.
	/// </summary>
	public void Play(AudioClip clip, AudioSource source, float time)
	{
		audioTime = 0;
		nextClip = clip;
		nextAudioSource = source;
		curTransitionTime = 0;
		totalTransitionTime = time;
		//Sets to true if is transitioning changing between songs.
		if(totalTransitionTime > 0)
		{
			//If audio is playing, start the transition off current clip.
			if(audioSource.isPlaying)
			{
				state = State.TransitioningOff;
			}
			else
			{
				//Otherwise, start the transition on of new audio.
				if(source)
				{
					audioSource = source;
				}
				else
				{
					audioSource = audio;
				}
				
				audioSource.clip = clip;
				audioSource.volume = curVolume;
				audioSource.Play();
				audioSource.time = 0;
				// Starting at the full transition time makes TransitioningOn run its whole
				// countdown.
				curTransitionTime = totalTransitionTime;
				state = State.TransitioningOn;
			}
		}
		else //If there is no transition time, then simply play it.
		{
			if(audioSource != null)
				audioSource.Stop();
			
			if(source)
			{
				audioSource = source;
			}
			else
			{
				audioSource = audio;
			}
			
			audioSource.clip = clip;
			audioSource.Play();
			audioSource.time = 0;
			state = State.Playing;
		}
	}
	
	public void Pause()
	{
		// The position is saved so Resume can restore it after Play.
		audioTime = audioSource.time;
		audioSource.Pause();
	}
	
	public void Resume()
	{
		audioSource.Play();
		audioSource.time = audioTime;
	}
	
	/// <summary>
	/// Also ends a fade in progress, so no next clip starts after it.
	/// </summary>
	public void Stop()
	{
		audioTime = 0;
		audioSource.Stop();
		state = State.Playing;
	}
	
	public void PlayOneShot(AudioClip clip)
	{
		PlayOneShot(clip, curVolume);
	}
	
	public void PlayOneShot(AudioClip clip, float volume)
	{
		PlayOneShot(clip, audio, volume);
	}
	
	public void PlayOneShot(AudioClip clip, AudioSource source)
	{
		PlayOneShot(clip, source, curVolume);
	}
	
	/// <summary>
	/// A null source plays the one-shot on this object's AudioSource.
	/// </summary>
	public void PlayOneShot(AudioClip clip, AudioSource source, float volume)
	{
		if(source)
		{
			source.PlayOneShot(clip, volume);
		}
		else
		{
			audio.PlayOneShot(clip, volume);
		}
	}
}
