/*
 * Turns an actor toward a target, then plays an emote and lets the sequence move on. StartStep
 * chooses the first state, and UpdateStep advances it each frame until the emote fires.
 */
using UnityEngine;

public class EmoteStep : Step 
{
	public MythosAnimator actor;
	public EmoteState emote;
	public Transform turnToTarget;
	public bool matchTargetRotation;
	private Quaternion targetRot;
	public float turnSpeed = 180;
	/// <summary>
	/// Set only by StartStep, so StartStep must run before the first UpdateStep.
	/// </summary>
	private State state;
	
	enum State
	{
		Turning,
		Emoting
	};
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public override void StartStep() 
	{
		if (turnToTarget) {
			if (matchTargetRotation) {
				targetRot = turnToTarget.rotation;
			} else {
				targetRot = Quaternion.LookRotation(turnToTarget.position - actor.transform.position);
			}
			// Only the yaw is kept, so the actor turns about its vertical axis and never tilts
			// toward a target above or below it.
			targetRot.eulerAngles = new Vector3(0, targetRot.eulerAngles.y, 0);
			
			// if the angle between the speaker and the target is greater than one degree, start turning
			if (Quaternion.Angle(actor.transform.rotation, targetRot) > 1) {
				state = State.Turning;
			} else {
				actor.Emote(emote);
				state = State.Emoting;
			}
		} else {
			actor.Emote(emote);
			state = State.Emoting;
		}
	}
	
	public override bool UpdateStep()
	{
		switch(state)
		{
		case State.Turning:
			// With turnSpeed 180, a 90 degree gap closes in about half a second, and the actor
			// stops within 1 degree of the target.
			actor.transform.rotation = Quaternion.RotateTowards(actor.transform.rotation, targetRot, turnSpeed * Time.deltaTime);
			if (Quaternion.Angle(actor.transform.rotation, targetRot) <= 1) {
				state = State.Emoting;
			}
			break;
		case State.Emoting:
			// The emote is played here on the step's last frame, even if StartStep already played
			// it.
			actor.Emote(emote);
			return true;
		}
		return false;
	}
	
	public override void FinishStep() 
	{
		
	}
}
