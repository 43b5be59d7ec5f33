using UnityEngine;

public class ShowHintStep : Step 
{
	public string hint;
	public Transform[] targets;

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
		// The hint goes through the shared Hint instance. The step ends the same frame.
		Hint.Instance.ShowHint(hint, targets);
	}

	public override bool UpdateStep()
	{
		return true;
	}

	public override void FinishStep()
	{
	}
}
