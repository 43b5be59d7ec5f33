/*
 * Enables a blur effect and shrinks its size linearly to zero over totalTime. The sequence moves
 * on at once while Update keeps running the fade.
 */
using UnityEngine;

public class HermaphroditeImageEffectStep : Step 
{
	public Blur blur;
	private float time = 0f;
	public float totalTime;
	private float maxBlurSize;
	private bool active;
	
	void Start () 
	{
		blur.enabled = false;
		active = false;
	}
	
	void Update () 
	{
		if (active) {
			time += Time.deltaTime;
			if (time >= totalTime) {
				blur.enabled = false;
				active = false;
			} else {
				// For example, at half of totalTime the blur is half its starting size.
				blur.blurSize = (1-time/totalTime) * maxBlurSize;
			}
		}
	}
	
	public override void StartStep() 
	{
		blur.enabled = true;
		// The starting size is whatever blurSize holds when the step begins.
		maxBlurSize = blur.blurSize; 
		time = 0f;
		active = true;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
