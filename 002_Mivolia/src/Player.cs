using UnityEngine;

public class Player : MonoBehaviour 
{

	public GameObject motor;					// PlayerMotor object will control locomotion.
	
	private CharacterController controller;		// Character controller, used to temporarily disable controls.
	
	/// <summary>
	/// The X look sits on this object and the Y look on the main camera.
	/// </summary>
	private MouseLook mouseLookX;				// MouseLook used to control head rotation of player.
	private MouseLook mouseLookY;				// MouseLook used to control head rotation of player.
	
	private bool isLocked;						// Is the player currently locked in place?
	
	// Properties
	public bool IsLocked
	{
		get{ return isLocked; }
	}

	private void Awake()
	{
		// Initialize components.
		controller   = gameObject.GetComponent<CharacterController>();
		mouseLookX   = gameObject.GetComponent<MouseLook>();
		mouseLookY   = Camera.main.GetComponent<MouseLook>();
	}
	
	private void Start()
	{
		
		// Hides and locks the cursor for mouse look.
		Screen.lockCursor = true;

	}

	private void Update()
	{
		
		// Check if we're in editor, and if "Tab" key is pressed. This allows us to hold and skip through events.
		if(Application.isEditor){
			// Editor only: holding Tab runs the game at five times speed.
			if(Input.GetKeyDown(KeyCode.Tab))
				Time.timeScale = 5.0f;
			else if(Input.GetKeyUp(KeyCode.Tab))
				Time.timeScale = 1.0f;
		}
	}
	
	// Method which will lock the player's movement.
	public void LockMovement(bool locked)
	{
		
		isLocked = locked;
		// Sent by message, so the motor object needs a SetCanControl receiver or Unity logs an
		// error.
		motor.SendMessage("SetCanControl", !locked);

    }
	
	// Method which will lock the player's head movement.
	public void LockHead(bool locked)
	{
		
		// Check just in case our components are gone. Grads them again if so.
		if(!mouseLookX)
			mouseLookX = gameObject.GetComponent<MouseLook>();
		// Fetched again if destroyed; Camera.main finds the camera tagged MainCamera.
		if(!mouseLookY)
			mouseLookY = Camera.main.GetComponent<MouseLook>();
		
		mouseLookX.canLook = !locked;
		mouseLookY.canLook = !locked;

	}

}
