/*
 * Moves and rotates an object from a start pose to a finish pose over totalTime. The curve shapes
 * how far along the object is. StartStep records the poses, and UpdateStep interpolates them each
 * frame.
 */
using UnityEngine;

public class MoveStep : Step 
{
	public GameObject go;
	public Transform start;
	public Transform finish;
	private Vector3 startPos;
	private Quaternion startRot;
	private Vector3 finishPos;
	private Quaternion finishRot;
	private float curTime;
	public float totalTime = 1;
	
	public enum Movement
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInEaseOut
	};
	
	public Movement movement;
	
	void Start () 
	{
	
	}
	
	public override void StartStep() 
	{
		// If start or finish is unassigned, the object's pose at step start is used instead. With
		// both unassigned, the object stays in place.
		if (start) {
			startPos = start.position;
			startRot = start.rotation;
		} else {
			startPos = go.transform.position;
			startRot = go.transform.rotation;
		}
		
		if (finish) {
			finishPos = finish.position;
			finishRot = finish.rotation;
		} else {
			finishPos = go.transform.position;
			finishRot = go.transform.rotation;
		}
		
		curTime = 0;
	}
	
	public override bool UpdateStep()
	{
		curTime += Time.deltaTime;
		
		// On the last frame the object snaps exactly to the finish pose, so no frame-rate
		// remainder is left.
		if (curTime >= totalTime) {
			go.transform.position = finishPos;
			go.transform.rotation = finishRot;
			
			return true;
		}

		float t = curTime/totalTime;
		
		switch (movement) {
			case Movement.Linear:
				break;
			case Movement.EaseIn:
				// Here t = 1 - (1-t)^2, so motion is fast first: t 0.5 becomes 0.75.
				t = 1 - (1-t)*(1-t);
				break;
			case Movement.EaseOut:
				// Here t squared starts slow: t 0.5 becomes 0.25.
				t = t*t;
				break;
			case Movement.EaseInEaseOut:
				if (t < 0.5f) {
					// In the first half, t 0.25 becomes 0.125. In the second half, 0.75 becomes
					// 0.875, so t 0.5 stays 0.5.
					t = (t*2) * (t*2) / 2;
				} else {
					t = ((1 - ((1-t)*2) * ((1-t)*2)) / 2) + 0.5f;
				}
				break;
		}
		
		go.transform.position = Vector3.Lerp(startPos, finishPos, t);
		go.transform.rotation = Quaternion.Lerp(startRot, finishRot, t);
		return false;
	}
	
	public override void FinishStep() 
	{
		
	}
}
