/*
 * Locks or unlocks the player's movement and head look. If no player is assigned, it looks one up
 * at Start.
 */
using UnityEngine;

public class LockPlayerStep : Step 
{
	public Player player;
	public bool lockMovement = true;
	public bool lockHead = true;
	
	void Start () 
	{
		if (!player) {
			player = (Player)FindObjectOfType(typeof(Player));
		}
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		// Both flags are always applied, so false unlocks.
		player.LockMovement(lockMovement);
		player.LockHead(lockHead);
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
