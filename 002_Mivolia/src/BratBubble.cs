/*
 * Tracks whether a Player-tagged collider is inside this trigger, and on each entry calls move on
 * the BratChildV2 found on the parent object.
 */
using UnityEngine;

public class BratBubble : MonoBehaviour
{
	public bool inBubble;
	private BratChildV2 childAI;

	// Use this for initialization
	void Start ()
	{
		childAI = transform.parent.GetComponent<BratChildV2>();
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			childAI.move();
			inBubble = true;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if(col.tag == "Player")
		{
			inBubble = false;
		}
	}
}
