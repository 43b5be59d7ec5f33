/*
 * Tells the linked step manager to stop when this step starts; the step itself finishes
 * immediately.
 */
using UnityEngine;

public class StopStep : Step 
{
	public StepManager stepManager;
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Steps
	public override void StartStep()
	{
		this.stepManager.Stop();
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
