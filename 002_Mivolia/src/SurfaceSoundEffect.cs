using UnityEngine;

/// <summary>
/// Marks a surface with the footstep clips and volume scale used by WalkSound.
/// </summary>
public class SurfaceSoundEffect : MonoBehaviour
{
	public AudioClip[] footstepSounds;
	public float volumeModifier = 1;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
