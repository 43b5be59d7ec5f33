using UnityEngine;

/// <summary>
/// Starts the linked MusicFade fading out when the player enters this trigger.
/// </summary>
public class MusicFadeOut : MonoBehaviour
{
	public MusicFade musicFade;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
			musicFade.FadeOut();
	}
}
