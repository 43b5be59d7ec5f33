using UnityEngine;

/// <summary>
/// Enables or disables the AI; disabling first calls Stop.
/// </summary>
public class MinotaurAIStep : Step
{
	public MinotaurAI minotaurAI;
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
		if (!enable) {
			minotaurAI.Stop();
		}
		minotaurAI.enabled = enable;
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
