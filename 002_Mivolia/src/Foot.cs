/*
 * Gives a foot collider footstep feedback. On each trigger contact with a surface, it spawns that
 * surface's particle effect and plays one of its footstep clips at a jittered pitch. Start adds an
 * AudioSource and a Rigidbody if they are missing, using the legacy audio and rigidbody shortcut
 * properties.
 */
using UnityEngine;

public class Foot : MonoBehaviour {
	
	float baseFootAudioVolume = 1;
	float soundEffectPitchRandomness = 0.05f;
	
	// Use this for initialization
	void Start () {
		
		if(!audio) {
    		gameObject.AddComponent(typeof(AudioSource));
		}
		audio.playOnAwake = false;	
		// Trigger callbacks need a Rigidbody on at least one of the two colliders; gravity is
		// turned off so the foot is not pulled down.
		if(!rigidbody) {
    		gameObject.AddComponent(typeof(Rigidbody));
		}
		rigidbody.useGravity = false;

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter( Collider other ) {
	
		SurfaceParticleEffect surfaceParticleEffect = (SurfaceParticleEffect)(other.GetComponent (typeof(SurfaceParticleEffect)));
		
		if(surfaceParticleEffect) 
			Instantiate(surfaceParticleEffect.effect, transform.position, transform.rotation); 

		
		SurfaceSoundEffect surfaceSoundEffect = (SurfaceSoundEffect)(other.GetComponent (typeof(SurfaceSoundEffect)));
		
		if(surfaceSoundEffect)
		{
			// The integer Random.Range excludes its maximum, so the index runs from 0 to Length-1;
			// an empty footstepSounds array leaves no valid index.
			audio.clip = surfaceSoundEffect.footstepSounds[Random.Range(0, surfaceSoundEffect.footstepSounds.Length)];
			audio.volume = surfaceSoundEffect.volumeModifier * baseFootAudioVolume;
			// With the default randomness of 0.05, the pitch falls between 0.95 and 1.05.
			audio.pitch = Random.Range(1.0f - soundEffectPitchRandomness, 1.0f + soundEffectPitchRandomness);
			audio.Play();
		}
	}
}
