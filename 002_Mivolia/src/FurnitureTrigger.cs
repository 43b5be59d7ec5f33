/*
 * Keeps one furniture object active only while a Player is inside this trigger or any linked door
 * reports IsOpen. Doors call ActivateFurniture and DeactivateFurniture, and Update re-checks every
 * frame.
 */
using UnityEngine;

public class FurnitureTrigger : MonoBehaviour {
	public GameObject furniture;
	public bool furnitureActivated = true;
	public DoorFurnitureTrigger[] doors;
	private bool playerPresent = false;
	// Use this for initialization
	void Start () {
		if(furniture)
		{
			if(furnitureActivated)
			{
				furniture.SetActive(true);
			}
			else
			{
				furniture.SetActive(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Every frame, the opposite of the current state is attempted, so the furniture follows
		// player presence and door state even without door calls.
		if(furniture)
		{
			if(!furnitureActivated)
			{
				ActivateFurniture();
			}
			else if(furnitureActivated)
			{
				DeactivateFurniture();
			}
		}
	}
	
	public void ActivateFurniture()
	{
		if(furniture)
		{
			// With no doors listed, only the player's presence can activate the furniture.
			if(playerPresent || DoorIsOpen())
			{
				furniture.SetActive(true);
				furnitureActivated = true;
			}
		}	
	}
	
	public void DeactivateFurniture()
	{
		if(furniture)
		{
			if(!playerPresent)
			{
				// With an empty doors array, DoorIsOpen would return false anyway, so both tests
				// agree.
				if(doors.Length == 0 || !DoorIsOpen()) 
				{
					furniture.SetActive(false);
					furnitureActivated = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Stops at the first listed door that reports IsOpen, which includes doors that are still
	/// opening or closing.
	/// </summary>
	bool DoorIsOpen()
	{
		bool isOpen = false;
		foreach(DoorFurnitureTrigger door in doors)
		{
			if(door.IsOpen)
			{
				isOpen = true;
				break;
			}
		}
		return isOpen;
	}
	
	void OnTriggerEnter( Collider col ) 
	{
		if (col.tag == "Player") 
		{
			playerPresent = true;
		}
	}
	
	void OnTriggerStay( Collider col ) 
	{
	}
	
	void OnTriggerExit( Collider col ) 
	{
		if (col.tag == "Player") 
		{
			playerPresent = false;
		}
	}
}
