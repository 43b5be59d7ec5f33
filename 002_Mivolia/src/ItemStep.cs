/*
 * Sets whether an item can be picked up, finishing immediately.
 */
using UnityEngine;

public class ItemStep : Step 
{
	public Item item;
	
	public bool canPickUp = true;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		item.canPickUp = canPickUp;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
