/*
 * Finishes once accumulated frame time reaches totalTime seconds, so a zero or negative totalTime
 * finishes on the first update.
 */
using UnityEngine;

public class WaitStep : Step 
{
	private float curTime;
	public float totalTime;
	
	// Steps
	public override void StartStep()
	{
		this.curTime = 0.0f;
	}

	public override bool UpdateStep()
	{
		this.curTime += Time.deltaTime;
		if (this.curTime >= this.totalTime)
		{
			this.curTime = this.totalTime;
			return true;
		}

		return false;
	}

	public override void FinishStep()
	{
	}
}
