/*
 * Sets the subtitle manager's background flag from activate, then finishes immediately.
 */
using UnityEngine;

public class SnackBarStep : Step 
{
	public SubtitleManager subtitleManager;
	public bool activate;
	
	// Steps
	public override void StartStep()
	{
		subtitleManager.useBackground = this.activate;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
