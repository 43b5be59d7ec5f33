using UnityEngine;

/// <summary>
/// Plays every clip once, on the first Update after load.
/// </summary>
public class StartMusicOnLoad : MonoBehaviour
{
	public AudioSource[] clips;
	private bool started;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!started)
		{
			for(int i = 0; i < clips.Length; i++)
			{
				clips[i].Play();
			}
			
			started = true;
		}
	}
}
