using UnityEngine;

/// <summary>
/// Runaway child: when the player comes near it runs along BratNodeV2 links to the node farthest
/// from the player, and stays put once caught.
/// </summary>
public class BratChildV2 : MonoBehaviour
{
	public BratNodeV2 currentNode;
	public BratBubble bubble;
	public NavMeshAgent navAgent;
	public float arriveDistance = 1.0f;
	private BratNodeV2 targetNode;
	private Transform player;
	private bool isCaught;

	// Use this for initialization
	void Start ()
	{
		if (!navAgent) {
			navAgent = GetComponent<NavMeshAgent>();
		}
		if (!bubble) {
			bubble = GetComponentInChildren<BratBubble>();
		}
		player = GameObject.FindWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isCaught || !targetNode) {
			return;
		}
		
		if (Vector3.Distance(navAgent.transform.position, targetNode.transform.position) <= arriveDistance) {
			currentNode = targetNode;
			targetNode = null;
			// Keeps running while the player is still inside the bubble.
			if (bubble && bubble.inBubble) {
				move();
			}
		}
	}
	
	public void move()
	{
		// The bubble can report the player before the chase has switched this script on.
		if (!enabled || isCaught || !currentNode) {
			return;
		}
		if (!player) {
			player = GameObject.FindWithTag("Player").transform;
		}
		
		BratNodeV2 farthest = null;
		float farthestDistance = -1.0f;
		foreach (BratNodeV2 node in currentNode.connectingNodes)
		{
			float distance = Vector3.Distance(node.transform.position, player.position);
			if (distance > farthestDistance) {
				farthest = node;
				farthestDistance = distance;
			}
		}
		
		if (farthest) {
			targetNode = farthest;
			navAgent.SetDestination(farthest.transform.position);
		}
	}
	
	public void stop()
	{
		isCaught = true;
		targetNode = null;
		navAgent.Stop();
	}
}
