/*
 * Stops the hint tracker following one target and finishes at once.
 */
using UnityEngine;

public class HideTrackerStep : Step 
{	
	public Transform target;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		Hint.Instance.trackerManager.StopTracking(target);
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
