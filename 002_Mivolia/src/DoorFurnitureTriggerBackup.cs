/*
 * Opens two doors while a Player is inside the trigger and closes them when the Player leaves.
 * Each trigger event sets a target rotation, and Update lerps toward it until it is within 1
 * degree. Unlike DoorFurnitureTrigger, this class prefers the plain roomFurniture object over the
 * FurnitureTrigger. Furniture is shown on entry and hidden only after the doors have finished
 * closing.
 */
using UnityEngine;

public class DoorFurnitureTriggerBackup : MonoBehaviour 
{
	public Transform leftDoor;
	public Transform rightDoor;
	
	private Quaternion leftTargetRot;
	private Quaternion rightTargetRot;
	
	public Vector3 leftOpenRotation = Vector3.zero;
	public Vector3 rightOpenRotation = Vector3.zero;
	public float time = 2;
	public bool shldOpen;
	public GameObject roomFurniture;
	public FurnitureTrigger roomFurnitureTrigger;
	
	bool shldClose = true;
	
	Vector3 rightStartRot;
	Vector3 leftStartRot;
	
	void Start () 
	{
		leftStartRot = leftDoor.eulerAngles;
		rightStartRot = rightDoor.eulerAngles;
	}
	
	void Update () 
	{
		if(shldOpen)
		{
			leftDoor.rotation = Quaternion.Lerp(leftDoor.rotation, leftTargetRot, time * Time.deltaTime);
			rightDoor.rotation = Quaternion.Lerp(rightDoor.rotation, rightTargetRot, time * Time.deltaTime);
		}
		// This check runs every frame, even when the doors are not moving. Once the doors have
		// closed, the hide call therefore repeats every frame while shldClose stays true.
		if(Quaternion.Angle(leftDoor.rotation, leftTargetRot) < 1)
		{
			if(shldClose)
			{
				if(roomFurniture)
				{
					roomFurniture.SetActive(false);
				}
				else if(roomFurnitureTrigger)
				{
					roomFurnitureTrigger.DeactivateFurniture();
				}
			}
			shldOpen = false;
		}
	}

	
	void OnTriggerEnter (Collider col) 
	{
		if (col.tag == "Player") 
		{
			shldOpen = true;
			shldClose = false;
			// The open target is the start Euler angles plus the offset, computed fresh on each
			// entry.
			leftTargetRot = Quaternion.Euler(leftOpenRotation+leftStartRot);
			rightTargetRot = Quaternion.Euler(rightOpenRotation+rightStartRot);
			if(roomFurniture)
			{
				roomFurniture.SetActive(true);
			}
			else if(roomFurnitureTrigger)
			{
				roomFurnitureTrigger.ActivateFurniture();
			}
		}
	}
	
	void OnTriggerExit (Collider col) 
	{
		if (col.tag == "Player") 
		{
			
			shldOpen = true;
			leftTargetRot = Quaternion.Euler(leftStartRot);
			rightTargetRot = Quaternion.Euler(rightStartRot);
			shldClose = true;
		}
	}
}
