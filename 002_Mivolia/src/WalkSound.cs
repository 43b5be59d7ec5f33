/*
 * Plays a random footstep clip at fixed intervals while the CharacterController is grounded and
 * moving. Each frame, a downward raycast takes the clip set and volume from a SurfaceSoundEffect
 * on the surface below, falling back to the defaults.
 */
using UnityEngine;

public class WalkSound : MonoBehaviour
{
	private AudioClip[] footsteps;
	public AudioClip[] defaultFootsteps;
	public float baseAudioVolume = 1;
	public float defaultVolumeModifier = 1;
	
	private CharacterController cont;
	private AudioSource source;
	private float stepTimer;
	public float timeDelay = 1;
	
	private float curGroundedBufferTime;
	private float totalGroundedBufferTime = 0.1f;
	
	// Use this for initialization
	void Start ()
	{
		source = GetComponent<AudioSource>();
		stepTimer = 0;
		cont = GetComponent<CharacterController>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		footsteps = defaultFootsteps;
		source.volume = baseAudioVolume * defaultVolumeModifier;
		
		RaycastHit hit;
		if(Physics.Raycast(transform.position, -Vector3.up, out hit))
		{
			SurfaceSoundEffect ef = (SurfaceSoundEffect)hit.collider.GetComponent(typeof(SurfaceSoundEffect));
			if(ef)
			{
				footsteps = ef.footstepSounds;
				source.volume = baseAudioVolume * ef.volumeModifier;
			}
		}
		
		if(cont.isGrounded)
		{
			curGroundedBufferTime = 0f;
			if(cont.velocity.magnitude > 0.1f)
			{
				stepTimer -= Time.deltaTime;
				if(stepTimer <= 0)
				{
					int index = Random.Range(0, footsteps.Length);
					
					source.Stop();
					source.clip = footsteps[index];
					source.Play();
					stepTimer = timeDelay;
				}
			}
			else
			{
				// Zeroing the timer while standing makes the first step after starting to move
				// sound at once.
				stepTimer = 0;
			}
		}
		else
		{
			// Airborne spells shorter than 0.1 seconds keep the timer running, while longer ones
			// zero it, so the first step after landing sounds immediately.
			curGroundedBufferTime += Time.deltaTime;
			if(curGroundedBufferTime >= totalGroundedBufferTime)
			{
				curGroundedBufferTime = totalGroundedBufferTime;
				stepTimer = 0;
			}
		}
	}
}
