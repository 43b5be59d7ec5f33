/*
 * Swings a pair of doors through a four-state machine and shows or hides a room's furniture around
 * them. Colliders tagged Player or DoorOpener drive the transitions through the trigger callbacks,
 * and Update eases the doors toward the target rotation. Furniture goes through a FurnitureTrigger
 * when one is set, or else a plain GameObject. The showingFurniture flag makes Show and Hide act
 * only when the visibility actually changes. Clearing canOpen forces an open or opening door to
 * close.
 */
using UnityEngine;

public class DoorFurnitureTrigger : MonoBehaviour 
{
	public Transform leftDoor;
	public Transform rightDoor;
	
	/// <summary>
	/// Closed rotations are captured in Start; the open rotations add the inspector offsets to the
	/// starting Euler angles.
	/// </summary>
	private Quaternion leftClosedRot;
	private Quaternion rightClosedRot;
	private Quaternion leftOpenRot;
	private Quaternion rightOpenRot;
	
	public KeyCode openKey;
	
	public Vector3 leftOpenRotation = Vector3.zero;
	public Vector3 rightOpenRotation = Vector3.zero;
	public float time = 2;
	public GameObject roomFurniture;
	public FurnitureTrigger roomFurnitureTrigger;
	public bool playerPresent = false;
	public bool hideFurniture = false;
	public bool startOpen = false;
	public bool canOpen = true;
	/// <summary>
	/// Tracks whether ShowFurniture ran last, so repeated Show or Hide calls forward only the first
	/// change.
	/// </summary>
	private bool showingFurniture = false;
	
	/// <summary>
	/// Opening and Closing also count as open, so a FurnitureTrigger keeps its furniture active
	/// while a door is still moving.
	/// </summary>
	public bool IsOpen { get { return state != State.Closed; } }
	
	enum State 
	{
		Closed,
		Open,
		Closing,
		Opening
	}
	
	State state;
	
	// Use this for initialization
	void Start () 
	{
		leftClosedRot = leftDoor.transform.rotation;
		rightClosedRot = rightDoor.transform.rotation;
		Vector3 leftEuler = leftDoor.eulerAngles;
		Vector3 rightEuler = rightDoor.eulerAngles;
		// For example, a start yaw of 90 with an offset of (0, -100, 0) gives an open yaw of -10.
		leftOpenRot = Quaternion.Euler(leftOpenRotation+leftEuler);
		rightOpenRot = Quaternion.Euler(rightOpenRotation+rightEuler);
		if(startOpen)
		{
			leftDoor.rotation = leftOpenRot;
			rightDoor.rotation = rightOpenRot;
			state = State.Open;
		}
		else
		{
			leftDoor.rotation = leftClosedRot;
			rightDoor.rotation = rightClosedRot;
			state = State.Closed;
		}
		
		// showingFurniture is first set to the opposite value so that the following call is not
		// skipped by its own guard.
		if(startOpen || playerPresent)
		{
			showingFurniture = false;
			ShowFurniture();
		}
		else
		{
			showingFurniture = true;
			HideFurniture();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(state)
		{
		case State.Closed:
			if(!playerPresent && hideFurniture)
			{
				HideFurniture();
			}
			break;
		case State.Open:
		if(!canOpen)
		{
			hideFurniture = true;
			state = State.Closing;
		}
			
			break;
		case State.Closing:
			// Lerping by time*deltaTime eases the doors in exponentially. With time 2 at 60 fps,
			// each frame covers about 3.3% of the remaining angle, so the door never lands
			// exactly. The 1-degree check on the left door alone ends the move.
			leftDoor.rotation = Quaternion.Lerp(leftDoor.rotation, leftClosedRot, time * Time.deltaTime);
			rightDoor.rotation = Quaternion.Lerp(rightDoor.rotation, rightClosedRot, time * Time.deltaTime);
			if(Quaternion.Angle(leftDoor.rotation, leftClosedRot) < 1)
			{
				if(!playerPresent && hideFurniture)
				{
					HideFurniture();
				}
				state = State.Closed;
			}
			break;
		case State.Opening:
			if(!canOpen)
			{
				hideFurniture = true;
				state = State.Closing;
			}
			else
			{
				leftDoor.rotation = Quaternion.Lerp(leftDoor.rotation, leftOpenRot, time * Time.deltaTime);
				rightDoor.rotation = Quaternion.Lerp(rightDoor.rotation, rightOpenRot, time * Time.deltaTime);
				if(Quaternion.Angle(leftDoor.rotation, leftOpenRot) < 1)
				{
					state = State.Open;
				}
			}
			break;
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		// Entering a closed door shows the furniture before the door starts opening; only the
		// Player tag sets playerPresent.
		if(col.tag == "Player" || col.tag == "DoorOpener")
		{
			if(canOpen)
			{
				if(col.tag == "Player")
				{
					playerPresent = true;
				}
				if(state == State.Closed)
				{
					ShowFurniture();
				}
			}
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		if(canOpen)
		{
			// With openKey set to None, a Player opens the door just by standing in the trigger.
			// Otherwise the key must go down during a stay frame. A DoorOpener always opens it.
			if((col.tag == "Player" && (openKey == KeyCode.None || Input.GetKeyDown(openKey))) || col.tag == "DoorOpener")
			{
				hideFurniture = false; //show new furniture
				ShowFurniture();
				if(state == State.Closed || state == State.Closing)
				{
					state = State.Opening;
				}
			}
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		// Any collider leaving, whatever its tag, marks the furniture for hiding. playerPresent is
		// cleared only when the exit point lies on the side that transform.forward faces, where
		// the dot product is positive.
		hideFurniture = true;
		if(col.tag == "Player" && canOpen)
		{
			if(Vector3.Dot(transform.forward, col.transform.position - transform.position) > 0)
			{
				playerPresent = false;
			}
		}
		if(col.tag == "Player" || col.tag == "DoorOpener")
		{
			state = State.Closing;
		}
	}
	
	void HideFurniture()
	{
		// The FurnitureTrigger may refuse to deactivate, but showingFurniture is cleared either
		// way.
		if(showingFurniture)
		{
			if(roomFurnitureTrigger)
			{
				roomFurnitureTrigger.DeactivateFurniture();
			}
			else if(roomFurniture)
			{
				roomFurniture.SetActive(false);	
			}
			showingFurniture = false;
		}
	}
	
	void ShowFurniture()
	{
		if(!showingFurniture)
		{
			if(roomFurnitureTrigger)
			{
				roomFurnitureTrigger.ActivateFurniture();
			}
			else if(roomFurniture)
			{
				roomFurniture.SetActive(true);
			}
			showingFurniture = true;
		}
	}
	
	/// <summary>
	/// Re-enables opening after canOpen has been cleared.
	/// </summary>
	public void AssetStreamerLoaded()
	{
		canOpen = true;
	}
}
