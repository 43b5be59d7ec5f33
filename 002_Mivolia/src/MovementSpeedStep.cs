using UnityEngine;

public class MovementSpeedStep : Step 
{
	public CharacterMotor characterMotor;
	public float speed;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Sets the same limit for forward, sideways and backward speed. For example, speed 2 caps all
	/// three directions at 2.
	/// </summary>
	public override void StartStep() 
	{
		characterMotor.movement.maxForwardSpeed = speed;
		characterMotor.movement.maxSidewaysSpeed = speed;
		characterMotor.movement.maxBackwardsSpeed = speed;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
