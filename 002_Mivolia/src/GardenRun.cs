using UnityEngine;

/// <summary>
/// Lets the player run by easing the CharacterMotor's forward, sideways and backward maximum speeds
/// between the walk speed read in Start and runSpeed. Running is allowed only after the player
/// leaves this trigger on its forward side, which also shows the run prompt.
/// </summary>
public class GardenRun : MonoBehaviour {
	
	public CharacterMotor motor;
	public float runSpeed;
	public float runAccel;
	public KeyCode runKey = KeyCode.Mouse1;
	public bool active = false;
	public GUIPrompt runPrompt;
	
	private float walkSpeed;
	/// <summary>
	/// curSpeed starts at zero, so the motor speeds ramp up from zero at startup. For example, with
	/// walkSpeed 6 and runAccel 3 this ramp takes 2 seconds.
	/// </summary>
	private float curSpeed;
	private float tarSpeed;

	// Use this for initialization
	void Start () 
	{
		walkSpeed = motor.movement.maxForwardSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(active && Input.GetKey(runKey))
		{
			tarSpeed = runSpeed;
		}
		else
		{
			tarSpeed = walkSpeed;
		}
		
		if(curSpeed != tarSpeed)
		{
			curSpeed = Mathf.MoveTowards(curSpeed, tarSpeed, runAccel * Time.deltaTime);
			motor.movement.maxForwardSpeed = curSpeed;
			motor.movement.maxSidewaysSpeed = curSpeed;
			motor.movement.maxBackwardsSpeed = curSpeed;
		}
	}
	
	void OnTriggerExit( Collider col ) 
	{
		if (col.tag == "Player") 
		{
			// A positive dot product means the player exited on the side that transform.forward
			// points to.
			if(Vector3.Dot(transform.forward, col.transform.position - transform.position) > 0)
			{
				active = true;
				runPrompt.isDisplaying = true;
			}
			else
			{
				active = false;
				runPrompt.isDisplaying = false;
			}
		}
	}
}
