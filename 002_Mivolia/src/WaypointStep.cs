using UnityEngine;

public class WaypointStep : Step 
{
	public MoveStepWaypoint waypoint;
	public MoveStepWaypoint nextWaypoint;
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	// Steps
	public override void StartStep()
	{
		// Relinks the waypoint chain at runtime. The new link stays after this step.
		this.waypoint.nextWaypoint = this.nextWaypoint;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
