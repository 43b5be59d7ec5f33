/*
 * Toggles one door between its starting rotation and that rotation plus openRotation on each
 * interact call, easing toward the target in Update.
 */
using UnityEngine;

public class DoorOpen : MonoBehaviour {

	public Vector3 openRotation = Vector3.zero;
	public float time = 2;
	
	Quaternion targetRot;
	

	
	bool shldOpen;

	bool shldClose = true;
	
	Vector3 startRot;

	void Start () {
		startRot = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(shldOpen)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, time * Time.deltaTime);
		}
		// Motion stops within 2 degrees of the target, a looser threshold than the door triggers
		// use.
		if(Quaternion.Angle(transform.rotation, targetRot) < 2)
		{
			shldOpen = false;
		}
	}

	void interact () {
			
			
			if(shldClose)
			{
			targetRot = Quaternion.Euler(openRotation+startRot);
			}
			else
			{
			targetRot = Quaternion.Euler(startRot);
			}
			// While shldClose is true, the next interact opens the door; each call flips it.
			shldClose = !shldClose;
			shldOpen = true;
	}
}
