using UnityEngine;

/*
 * Simple script to enable and disable a list of objects when the player enters a
 * certain area in an inexpensive way.
 * 
 * Must have the trigger box collider attached to the same GameObject as this script
 * 
*/

public class SimpleOclussionCulling : MonoBehaviour
{
	public GameObject[] objects;
	public Vector3 offset;

	public Transform player;

	// Initialization
	void Start()
	{
		// Every listed object starts hidden until the trigger is first entered.
		toggleObjects(false);
	}

	// Update is called once per frame
	void Update()
	{
		// Looked up lazily; a trigger event before the first Update looks it up itself.
		if (player == null)
		{
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
	}

	void toggleObjects(bool b)
	{
		for (int i = 0; i < objects.Length; i++)
		{
            if (objects[i] != null)
            {
                objects[i].SetActive(b);
            }
		}
	}

	// The player enters the collider
	void OnTriggerEnter()
	{
		if (player == null)
		{
			player = GameObject.FindGameObjectWithTag("Player").transform;
		}
		// Entering or leaving the trigger while facing between 100 and 200 degrees of yaw hides
		// the objects; any other heading shows them, so which way the player faces decides the
		// result, not which side they leave by.
		if (player.eulerAngles.y > 100 &&
		    player.eulerAngles.y < 200)
		{
			toggleObjects(false);
		} else {
			toggleObjects(true);
		}
	}
	
	// The player exits the collider
	void OnTriggerExit()
	{
		if (player.eulerAngles.y > 100 &&
		    player.eulerAngles.y < 200)
		{
			toggleObjects(false);
		} else {
			toggleObjects(true);
		}
	}
}
