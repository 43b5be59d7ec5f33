using UnityEngine;

/// <summary>
/// Moves a camera between the player view and the morris view over totalTime, fading the GUI panel
/// with it.
/// </summary>
public class MorrisStep : Step 
{
	public Camera playerCamera;
	public mouseOverBehaviour morrisCamera;
	public Camera guiCamera;
	public UIPanel guiPanel;
	private Vector3 startPos;
	private Quaternion startRot;
	private Vector3 finishPos;
	private Quaternion finishRot;
	private float curTime;
	public float totalTime = 1;
	
	// when we startMorris is true it means we are moving from the player camera into morris
	// and want to turn the morris camera on and the player camera off
	// when it is false, we want to do the exact opposite
	public bool startMorris = true;
	
	void Start () 
	{
		if (!playerCamera) {
			playerCamera = Camera.main;
		}
		
		if (morrisCamera) {
			// Both extra cameras start inactive so only the player camera renders at first.
			morrisCamera.gameObject.SetActive(false);
		}
		
		if (guiCamera) {
			guiCamera.gameObject.SetActive(false);
		}
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		curTime = 0;
		
		if (startMorris) {
			// lerp from the player camera position/rotation to the morris position/rotation
			startPos = playerCamera.transform.position;
			startRot = playerCamera.transform.rotation;
			finishPos = morrisCamera.transform.position;
			finishRot = morrisCamera.transform.rotation;
			
			// The morris camera starts at the player view so the switch shows no jump.
			morrisCamera.transform.position = startPos;
			morrisCamera.transform.rotation = startRot;
			playerCamera.gameObject.SetActive(false);
			morrisCamera.gameObject.SetActive(true);
			guiCamera.gameObject.SetActive(true);
			guiPanel.alpha = 0;
		} else {
			// lerp from the morris camera position/rotation to the player camera position/rotation
			startPos = morrisCamera.transform.position;
			startRot = morrisCamera.transform.rotation;
			finishPos = playerCamera.transform.position;
			finishRot = playerCamera.transform.rotation;
			
			guiPanel.alpha = 1;
			Screen.lockCursor = true;
		}
	}
	
	public override bool UpdateStep()
	{
		curTime += Time.deltaTime;
		
		if (curTime >= totalTime) {
			curTime = totalTime;
			morrisCamera.transform.position = finishPos;
			morrisCamera.transform.rotation = finishRot;
			
			if (startMorris) {
				// The cursor is freed only when the move into morris ends.
				Screen.lockCursor = false;
			} else {
				playerCamera.gameObject.SetActive(true);
				morrisCamera.gameObject.SetActive(false);
				guiCamera.gameObject.SetActive(false);
				// The morris camera goes back to its own pose so the next entry starts from it.
				morrisCamera.transform.position = startPos;
				morrisCamera.transform.rotation = startRot;
				guiPanel.alpha = 0;
			}
			
			return true;
		}
		
		float t = curTime/totalTime;
		
		if (startMorris) {
			// The panel alpha follows linear time, while the camera uses the eased value.
			guiPanel.alpha = t;
		} else {
			guiPanel.alpha = 1 - t;
		}
		
		if (t < 0.5f) {
			t = (t*2) * (t*2) / 2;
		} else {
			t = ((1 - ((1-t)*2) * ((1-t)*2)) / 2) + 0.5f;
		}
		
		morrisCamera.transform.position = Vector3.Lerp(startPos, finishPos, t);
		morrisCamera.transform.rotation = Quaternion.Lerp(startRot, finishRot, t);
		return false;
	}
	
	public override void FinishStep() 
	{
		
	}
}
