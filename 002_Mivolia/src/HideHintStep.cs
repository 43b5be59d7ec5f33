/*
 * Hides the current hint and finishes in the same frame.
 */
using UnityEngine;

public class HideHintStep : Step 
{	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		Hint.Instance.HideHint();
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep() 
	{
		
	}
}
