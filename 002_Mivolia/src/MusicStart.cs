/*
 * Plays every listed AudioSource delay seconds after a Player-tagged collider enters. Further
 * entries are ignored only while that countdown is pending.
 */
using UnityEngine;

public class MusicStart : MonoBehaviour
{
	public AudioSource[] clips;
	public float delay;
	private float delayTimer;
	private bool activated;
	
	// Update is called once per frame
	void Update ()
	{
		if(activated)
		{
			if(delayTimer <= 0)
			{
				activated = false;
				
				for(int i = 0; i < clips.Length; i++)
				{
					clips[i].Play();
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
		}
	}
}
