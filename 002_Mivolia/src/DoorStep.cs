using UnityEngine;

/// <summary>
/// Sets whether the door may be opened, then completes at once.
/// </summary>
public class DoorStep : Step 
{
	public DoorFurnitureTrigger door;
	public bool canOpen;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		door.canOpen = canOpen;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
