using UnityEngine;

public class TrackHintTargetsStep : Step 
{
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
		// Empty text, so only the targets are handed to the hint display.
		Hint.Instance.ShowHint(string.Empty, targets);
	}

	public override bool UpdateStep()
	{
		return true;
	}

	public override void FinishStep()
	{
	}
}
