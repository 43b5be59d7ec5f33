using UnityEngine;

public class TagStep : Step 
{
	public GameObject[] tagTargets;
	public string tag;
	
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
		// Every target gets the same tag, which must exist in the project's tag list.
		foreach (GameObject target in tagTargets)
		{
			target.tag = this.tag;
		}
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
	}
}
