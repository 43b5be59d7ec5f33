/*
 * Runs a timed key-press challenge: the prompt stays up until the action key has been counted
 * numOfKeyPresses times, with each counted press starting a cooldown of totalDelayTime seconds.
 * While the step runs, the camera can sway back and forth between two reference rotations. When
 * the count is reached, the camera goes back to the rotation stored at start, the prompt is
 * hidden, and the step reports done.
 */
using UnityEngine;

public class QuickTimeStep : Step
{
	public int numOfKeyPresses;
	private int keyPressCount;
	
	private float curDelayTime;
	public float totalDelayTime;

	public GUIPrompt quickTimePrompt;
	public KeyCode quickTimeActionKey;
	
	public Camera playerShakeCamera;
	private Quaternion initialCameraRotation;
	public Transform leftCameraRotation;
	public Transform rightCameraRotation;
	
	private float curShakeTime;
	public float totalShakeTime;
	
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
		quickTimePrompt.isDisplaying = true;
		keyPressCount = 0;
		// The delay starts already full, so the first press is counted at once.
		this.curDelayTime = totalDelayTime;
		if (playerShakeCamera)
		{
			this.initialCameraRotation = playerShakeCamera.transform.rotation;
		}
		this.curShakeTime = 0.0f;
	}
	
	public override bool UpdateStep()
	{
		// Quick Time
		if (curDelayTime < totalDelayTime)
		{
			this.curDelayTime += Time.deltaTime;
			if (curDelayTime > totalDelayTime)
			{
				curDelayTime = totalDelayTime;
			}
		}
		else
		{
			// If numOfKeyPresses is 0, this is true on the first update, so the step ends without
			// any press.
			if (keyPressCount == this.numOfKeyPresses)
			{
				if (playerShakeCamera)
				{
					playerShakeCamera.transform.rotation = this.initialCameraRotation;
				}
				quickTimePrompt.isDisplaying = false;
				return true;
			}

			if (Input.GetKeyDown(quickTimeActionKey))
			{
				// Presses made during the cooldown fall into the branch above and are not counted.
				curDelayTime = 0;
				keyPressCount++;
			}
		}
		
		// Quick Time Shake
		if (playerShakeCamera && leftCameraRotation && rightCameraRotation)
		{
			this.curShakeTime += Time.deltaTime;
			if (this.curShakeTime >= totalShakeTime)
			{
				this.curShakeTime -= totalShakeTime;
			}
			
			// The sway has a period of totalShakeTime seconds: with a 2 s period, time 0 gives
			// shakeT 1 (right rotation), 0.5 s gives 0.5 (halfway), and 1 s gives 0 (left
			// rotation).
			float shakeT = Mathf.Cos(this.curShakeTime / this.totalShakeTime * 2.0f * Mathf.PI);
			shakeT = (shakeT + 1.0f) / 2;

			playerShakeCamera.transform.rotation = Quaternion.Lerp(leftCameraRotation.rotation, rightCameraRotation.rotation, shakeT);
		}
		
		return false;
	}
	
	public override void FinishStep()
	{
		
	}
}
