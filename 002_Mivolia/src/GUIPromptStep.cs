/*
 * Shows or hides a GUI prompt, fills in its labels and starts or stops tracking a target. It
 * finishes at once.
 */
using UnityEngine;

public class GUIPromptStep : Step 
{
	public GUIPrompt guiPrompt;
	public bool isDisplaying;
	public string[] promptText;
	public Transform target;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public override void StartStep() 
	{
		guiPrompt.isDisplaying = isDisplaying;
		// Labels are filled by position. An empty entry keeps that label's current text, and
		// entries beyond the label count are ignored.
		for (int i = 0; i < promptText.Length; i++)
		{
			if (i >= guiPrompt.labels.Length) {
				break;
			}
			
			if (promptText[i] == string.Empty) {
				continue;
			}
			
			guiPrompt.labels[i].text = promptText[i];
		}
		
		
		if (target != null) {
			if (isDisplaying) {
				Hint.Instance.trackerManager.TrackTarget(target);
			} else {
				Hint.Instance.trackerManager.StopTracking(target);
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
