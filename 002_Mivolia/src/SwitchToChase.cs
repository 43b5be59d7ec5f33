/*
 * startChase swaps behaviours: it destroys the assigned enemyScript object, enables the nav agent,
 * BratChildV2 and both bubble triggers, then disables this object's CharacterController.
 */
using UnityEngine;

public class SwitchToChase : MonoBehaviour
{
	public Object enemyScript;
	
	public BratChildV2 childAI;
	public NavMeshAgent navAgent;
	public BratBubble bubble;
	public BratCatchBubble catchBubble;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void startChase()
	{
		Destroy(enemyScript);
		navAgent.enabled = true;
		childAI.enabled = true;
		bubble.enabled = true;
		catchBubble.enabled = true;
		GetComponent<CharacterController>().enabled = false;
	}
}
