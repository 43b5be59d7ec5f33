/*
 * Sets a fade level on a shared FadeManager and, if waitUntilFaded is set, holds the sequence
 * until the fade ends.
 */
using UnityEngine;

public class FadeStep : Step 
{
	private FadeManager fader;
	public float targetFade;
	public float fadeTime;
	public bool waitUntilFaded;

	void Start () 
	{
		// Keeps the target within 0 to 1; for example, 1.5 becomes 1.
		targetFade = Mathf.Clamp(targetFade, 0, 1);
	}
	
	void Awake() 
	{
		// if we don't have a fade object, get it. or create one
		if (!fader) {
			fader = (FadeManager)FindObjectOfType(typeof(FadeManager));
			if (!fader) {
				GameObject go = new GameObject();
				fader = go.AddComponent<FadeManager>();
			}
		}
	}
	
	public override void StartStep()
	{
		fader.FadeOverTime(targetFade, fadeTime);
	}
	
	public override bool UpdateStep()
	{
		if (waitUntilFaded) {
			return !fader.IsFading;
		} else {
			return true;
		}
	}
	
	public override void FinishStep() 
	{
		
	}
}
