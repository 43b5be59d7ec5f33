/*
 * Calls stop on the parent's BratChildV2 each time a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class BratCatchBubble : MonoBehaviour
{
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
			childAI.stop();
		}
	}
}
