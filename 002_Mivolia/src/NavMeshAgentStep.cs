using UnityEngine;

/// <summary>
/// Enables or disables the NavMeshAgent and completes at once.
/// </summary>
public class NavMeshAgentStep : Step 
{
	public NavMeshAgent navMeshAgent;
	public bool enable;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		navMeshAgent.enabled = enable;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
