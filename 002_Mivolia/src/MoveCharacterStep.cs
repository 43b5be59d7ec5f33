using UnityEngine;

/// <summary>
/// Walks a CharacterController to a target, then along chained waypoints, with gravity and optional
/// camera tracking.
/// </summary>
public class MoveCharacterStep : Step 
{
	/// <summary>
	/// Degrees: turning stops and walking starts within this angle.
	/// </summary>
	private const float AngleThreshold = 5.0f;
	public float moveSpeed = 1;
	public float rotateSpeed = 180;
	public CharacterController controller;
	private Player player;
	public GameObject target;
	private MoveStepWaypoint waypoint;
	private Quaternion targetRot;
	private const float gravity = 9.81f; // m/s^2
	private float vertVel;
	public bool rotateToTarget = true;
	public bool trackMovement;
	private Transform trackTransform;
	public bool stopToRotate = true;
	public bool waitUntilFinished = true;
	private bool isPlaying = false;
	
	enum State
	{
		Rotating,
		Moving
	};
	
	State state;
	
	void Awake() 
	{
	}
	
	void Start() 
	{
		player = (Player)FindObjectOfType(typeof(Player));
		waypoint = target.GetComponent<MoveStepWaypoint>();
		
		if (trackMovement) {
			// The camera aims at a "LookAt" child when present, else at the controller itself.
			trackTransform = controller.transform.FindChild("LookAt");
			if (!trackTransform) {
				trackTransform = controller.transform;
			}
		}
	}
	
	void Update () 
	{
		if (!waitUntilFinished) {
			if (isPlaying) {
				Move();
			}
		}
	}
	
	public override void StartStep() 
	{
		// set up the angles
		SetTargetRot();
		isPlaying = true;
	}
	
	public override bool UpdateStep()
	{
		// In non-blocking mode Update drives the move while the sequence continues.
		if (!waitUntilFinished) {
			// don't wait until we finish, so return true right away
			return true;
		} else {
			// do the move step
			return Move();
		}
		
	}
	
	public override void FinishStep() 
	{
		
	}
	
	private bool Move()
	{
		switch (state) {
			case State.Rotating:
				// player needs to turn
				controller.transform.rotation = Quaternion.RotateTowards(controller.transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
				
				// if we are within 5 degrees of the target, start moving forward
				if (Quaternion.Angle(controller.transform.rotation, targetRot) <= AngleThreshold) {
					state = State.Moving;
				}
				
				break;
			
			case State.Moving:
				
				if (!stopToRotate) {
					// Steering while walking: rotation is recomputed each frame and the state
					// stays Moving.
					SetTargetRot();
					controller.transform.rotation = Quaternion.RotateTowards(controller.transform.rotation, targetRot, rotateSpeed * Time.deltaTime);
				}
				
				// apply gravity to the character
				if (controller.isGrounded) {
					// Grounded resets fall speed; airborne accumulates 9.81 per second, e.g. -0.98
					// after 0.1 s.
					vertVel = 0;
				} else {
					vertVel -= gravity * Time.deltaTime;
				}
				
				// move toward the target
				float proximity;
				if (waypoint) {
					proximity = waypoint.proximity;
				} else {
					// Without a waypoint component, the target counts as reached within 0.2 units.
					proximity = 0.2f;
				}
				
				Vector3 direction = target.transform.position - controller.transform.position;
				// Distance is measured on the horizontal plane only.
				direction.y = 0;
				if (direction.sqrMagnitude < proximity*proximity) {
					if (waypoint && waypoint.nextWaypoint) {
						//check to see if we have any movement left
						if (waypoint != waypoint.nextWaypoint) {
							target = waypoint.nextWaypoint.gameObject;
							waypoint = waypoint.nextWaypoint;
							
							// set the next target rotation
							SetTargetRot();
							
							direction = target.transform.position - controller.transform.position;
							direction.y = 0;
							direction.Normalize();
							direction = direction * moveSpeed * Time.deltaTime;
							direction.y = vertVel * Time.deltaTime;
							controller.Move(direction);
						} else {
							target = waypoint.nextWaypoint.gameObject;
							waypoint = waypoint.nextWaypoint;
							
							// set the next target rotation
							SetTargetRot();
						}
					} else {
						// we have reached the desired waypoint, so move on to the next event
						isPlaying = false;
						return true;
					}
					
					
				} else {
					direction.Normalize();
					direction = direction * moveSpeed * Time.deltaTime;
					direction.y = vertVel * Time.deltaTime;
					controller.Move(direction);
				}
				break;
		}
		
		// if we want to match the camera with the controller
		if (trackMovement) {
			Quaternion playerToTrackRotation = Quaternion.LookRotation(trackTransform.position - Camera.main.transform.position);
			// Lerp by deltaTime gives a smoothed chase rather than a fixed-duration turn.
			Quaternion lerpedRotation = Quaternion.Lerp(Camera.main.transform.rotation, playerToTrackRotation, Time.deltaTime);
			
			player.transform.rotation = Quaternion.Euler(0, lerpedRotation.eulerAngles.y, 0); 
			Camera.main.transform.rotation = Quaternion.Euler(lerpedRotation.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0);
		}
		
		return false;
	}
	
	private void SetTargetRot() 
	{
		// With rotation off, the current facing is kept and walking starts at once.
		if (!rotateToTarget) 
		{
			targetRot = controller.transform.rotation;
			state = State.Moving;
			return;
		}
		
		Vector3 direction = target.transform.position - controller.transform.position;
		direction.y = 0;
		targetRot = Quaternion.LookRotation(direction);
		
		// if we must stop to rotate, check what state we should be at
		if (stopToRotate && Quaternion.Angle(controller.transform.rotation, targetRot) > AngleThreshold) {
			state = State.Rotating;
		} else {
			state = State.Moving;
		}
	}
	
	void OnDrawGizmos()
	{
	}
}
