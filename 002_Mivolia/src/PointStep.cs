/*
 * Runs a look-and-click step: the main camera is moved to the origin pose, the mouse turns it
 * within limits, and a left click casts a ray along the camera's view. Hitting the target collider
 * shows a label, plays a sound and starts a one-second countdown, after which UpdateStep returns
 * true. StartStep must run before UpdateStep, since it sets the camera and resets the state.
 */
using UnityEngine;

public class PointStep : Step
{
	//Camera origin / limits
	const float minimumX = -360F;
	const float maximumX = 360F;
	const float minimumY = -60F;
	const float maximumY = 60F;
	const float rotateSpeed = 2.0f;
	
	public GameObject origin;
	public Collider target;
	enum State
	{
		Pointing,
		TakingThat
	}

	Camera cam;
	float rotationX;
	float rotationY;
	public UILabel	takeThatLabel;
	float curTakeThatTime;
	public AudioClip	takeThatSound;

	State state;

	void Start()
	{
		takeThatLabel.gameObject.SetActive(false);
	}
	
	//Called when the step is activated.
	public override void StartStep()
	{
		//Add an audio component if we haven't set one already.
		if( !audio )
		{
			gameObject.AddComponent<AudioSource>();
		}

		//Set camera origin
		cam = Camera.main;
		cam.transform.position = origin.transform.position;
		cam.transform.rotation = origin.transform.rotation;

		rotationX = 0.0f;
		rotationY = 0.0f;
		Screen.lockCursor = true;

		// The label stays visible for one second after the correct click before the step reports
		// completion.
		curTakeThatTime = 1.0f;
		takeThatLabel.gameObject.SetActive(false);
		state = State.Pointing;
	}
	
	//Returns 'true' when user is pointing at the right thing and has taken that.
	public override bool UpdateStep()
	{
		switch( state )
		{
			case State.Pointing:
		{
				// Read the mouse input axis
				rotationX += Input.GetAxis("Mouse X") * rotateSpeed;
				rotationY += Input.GetAxis("Mouse Y") * rotateSpeed;
				// Example: rotationX 361 wraps to 1, so horizontal turning goes on past a full
				// circle, while rotationY 70 is clamped to 60.
				rotationX = ClampAngle (rotationX, minimumX, maximumX);
				rotationY = ClampAngle (rotationY, minimumY, maximumY);
				
				Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
				Quaternion yQuaternion = Quaternion.AngleAxis (rotationY, -Vector3.right);
				// Yaw and pitch apply relative to the origin's rotation, so the limits are
				// measured from the starting pose.
				Quaternion rot = origin.transform.rotation * xQuaternion * yQuaternion;
				// Zeroing the Z Euler angle removes any roll from the combined rotation.
				rot.eulerAngles = new Vector3( rot.eulerAngles.x, rot.eulerAngles.y, 0 );
				cam.transform.rotation = rot;
				
				RaycastHit hit;
				if( Input.GetKeyDown( KeyCode.Mouse0 ) )
				{
					// Only the nearest collider along the view counts, so anything in front of the
					// target blocks it.
					if( Physics.Raycast( cam.transform.position, cam.transform.forward, out hit ) )
					{
						if (hit.collider == target)
						{
							// Right target!
							takeThatLabel.gameObject.SetActive(true);
							audio.PlayOneShot( takeThatSound );
							
							state = State.TakingThat;
						}
					}
				}
				break;
		}
			case State.TakingThat:
			{
				curTakeThatTime -= Time.deltaTime;
				if (curTakeThatTime <= 0.0f)
				{
					curTakeThatTime = 0.0f;
					takeThatLabel.gameObject.SetActive(false);
					// The cursor is unlocked only here, when the step completes.
					Screen.lockCursor = false;
					return true;
				}

				break;
		}
		}
		return false;
	}
	
	//Called when the step is deactivated.
	public override void FinishStep()
	{
		
	}

	static float ClampAngle( float angle, float min, float max )
	{
		if (angle < -360F)
			angle += 360F;

		if (angle > 360F)
			angle -= 360F;
		
		return Mathf.Clamp( angle, min, max );
	}
}
