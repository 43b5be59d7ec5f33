/*
 * Sets several NPCs' interaction flag and event index, then finishes immediately.
 */
using UnityEngine;

public class NPCEventIndexStep : Step 
{
	public NPC[] npcs;
	public int[] eventIndexes;
	public bool canInteract = true;
	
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
		for (int i = 0; i < npcs.Length; i++)
		{
			npcs[i].canInteract = canInteract;
			
			// Event indexes pair with NPCs by position. NPCs past the end of eventIndexes keep
			// their current index.
			if (i < eventIndexes.Length) {
				npcs[i].SetEventIndex(eventIndexes[i]);
			}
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
