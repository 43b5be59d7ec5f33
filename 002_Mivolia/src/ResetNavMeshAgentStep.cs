using UnityEngine;

public class ResetNavMeshAgentStep : Step 
{
	public NavMeshAgent navMeshAgent;
	public Transform target;
	public float speed;
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	// Steps
	public override void StartStep()
	{
		// toggle the nav mesh agent
		navMeshAgent.enabled = false;
		
		// The agent is disabled while it is placed so it does not act on the move. It is
		// re-enabled before SetDestination.
		navMeshAgent.transform.position = this.target.position;
		navMeshAgent.transform.rotation = this.target.rotation;
		
		navMeshAgent.enabled = true;
		
		navMeshAgent.SetDestination(target.position);
		
		navMeshAgent.speed = this.speed;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
