/*
 * Loads nextScene when updated, or quits the application if the name is empty.
 */
using UnityEngine;

public class SceneStep : Step 
{
	public string nextScene;
	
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
	}

	public override bool UpdateStep()
	{
		return LoadLevel();
	}
	
	public override void FinishStep()
	{
	}
	
	private bool LoadLevel()
	{
		if (nextScene.Length > 0)
		{
			if (Application.isWebPlayer)
			{
				// If the streamed level is not yet loadable, the method returns false, so the step
				// is polled again next frame.
				if (Application.CanStreamedLevelBeLoaded(nextScene))
				{
					Application.LoadLevel(nextScene);
					return true;
				}
			}
			else
			{
				Application.LoadLevel(nextScene);
				return true;
			}
		}
		else
		{
			Debug.Log("Exiting...");
			Application.Quit();
			return true;
		}
		
		return false;
	}
}
