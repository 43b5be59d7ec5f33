/*
 * Turns an actor about the vertical axis, either to face a target's position or to match its
 * rotation. With waitUntilFinished set, the step holds until the turn is done; otherwise the step
 * finishes at once and Update keeps turning the actor.
 */
using UnityEngine;

public class RotateStep : Step 
{
	public GameObject actor;
	public Transform turnToTarget;
	/// <summary>
	/// In degrees per second, because Rotate multiplies it by the frame time.
	/// </summary>
	public float turnSpeed = 180.0f;
	public bool waitUntilFinished = true;
	public bool matchTargetRotation;
	
	private Quaternion targetRot;
	private bool active;
	
	// Use this for initialization
	private void Start () 
	{
		this.active = false;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if (this.active)
		{
			if (this.Rotate())
			{
				this.active = false;
			}
		}
	}
	
	// Steps
	public override void StartStep()
	{
		if (this.matchTargetRotation)
		{
			this.targetRot = this.turnToTarget.rotation;
		}
		else
		{
			this.targetRot = Quaternion.LookRotation(this.turnToTarget.position - this.actor.transform.position);	
		}
		
		// Keeps only yaw, so pitch and roll are zero even when the target sits above or below the
		// actor.
		this.targetRot.eulerAngles = new Vector3(0, this.targetRot.eulerAngles.y);
	}
	
	public override bool UpdateStep()
	{
		if (waitUntilFinished)
		{
			return Rotate();
		}
		else
		{
			// Hands the turn to Update, which clears active once Rotate reports arrival.
			this.active = true;
			return true;
		}
	}
	
	public override void FinishStep()
	{
		
	}
	
	private bool Rotate()
	{
		// turn
		this.actor.transform.rotation = Quaternion.RotateTowards(this.actor.transform.rotation, this.targetRot, turnSpeed * Time.deltaTime);
	
		// test rotation -> return true if within 1 degree of rot
		float rotDif = Quaternion.Angle(this.actor.transform.rotation, this.targetRot);
		
		// A 1 degree tolerance counts as arrived; at 180 deg/s and 0.02 s frames, the actor covers
		// 3.6 degrees per step.
		return (rotDif <= 1.0f);
	}
}
