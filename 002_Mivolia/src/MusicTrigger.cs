/*
 * When the player enters, waits delay seconds and then has the Music component on each listed
 * source fade up or down to its per-index target over fadeTime. Targets are multiplied by
 * maxVolume at the moment of entry, and MusicManager may overwrite maxVolume, so the setting in
 * effect at entry is the one that counts. After firing, activated clears and a later entry
 * triggers the fade again.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
	public AudioSource[] increaseVolume;
	public float[] increaseVolumeValues;
	private float[] actualIncreaseValues;
	public AudioSource[] decreaseVolume;
	public float[] decreaseVolumeValues;
	private float[] actualDecreaseValues;
	public float fadeTime = 2f;
	public float delay;
	private float delayTimer;
	public float maxVolume = 1f;
	private bool activated;
	private float oldMax;
	private float newMax;

	// Use this for initialization
	void Start ()
	{
		// Separate arrays keep the inspector values unscaled, so each entry rescales from the
		// originals instead of compounding.
		actualIncreaseValues = new float[increaseVolumeValues.Length];
		actualDecreaseValues = new float[decreaseVolumeValues.Length];
		
		for(int i = 0; i < increaseVolumeValues.Length; i++)
		{
			actualIncreaseValues[i] = increaseVolumeValues[i];
		}
		
		for(int i = 0; i < decreaseVolumeValues.Length; i++)
		{
			actualDecreaseValues[i] = decreaseVolumeValues[i];
		}
		
		oldMax = maxVolume;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(activated)
		{
			if(delayTimer <= 0)
			{
				activated = false;
				for(int i = 0; i < increaseVolume.Length; i++)
				{
					// Each listed source needs a Music component on the same object.
					increaseVolume[i].GetComponent<Music>().increaseVolume(actualIncreaseValues[i], fadeTime);
				}
				
				for(int i = 0; i < decreaseVolume.Length; i++)
				{
					decreaseVolume[i].GetComponent<Music>().decreaseVolume(actualDecreaseValues[i], fadeTime);
				}
			}
			else
			{
				delayTimer -= Time.deltaTime;
			}
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player" && !activated)
		{
			activated = true;
			delayTimer = delay;
			
			for(int i = 0; i < increaseVolumeValues.Length; i++)
			{
				actualIncreaseValues[i] = increaseVolumeValues[i] * maxVolume;
			}
			
			for(int i = 0; i < decreaseVolumeValues.Length; i++)
			{
				actualDecreaseValues[i] = decreaseVolumeValues[i] * maxVolume;
			}
		}
	}
}
