/*
 * Switches a motion blur effect on or off at once and finishes immediately.
 */
using UnityEngine;

public class EnableMotionBlurStep : Step
{
	public MotionBlur blur;
	public bool enable;
	
	public override void StartStep()
	{
		blur.enabled = enable;
	}
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
