using UnityEngine;

/// <summary>
/// Shrinks _SliceAmount from its starting value to zero over totalTime.
/// </summary>
public class BloodPuddle : MonoBehaviour
{
	float max;
	float curTime;
	public float totalTime;
	
	// Use this for initialization
	void Start ()
	{
		max = renderer.material.GetFloat("_SliceAmount");
	}
	
	// Update is called once per frame
	void Update ()
	{
		curTime += Time.deltaTime;
		
		if(curTime > totalTime)
			curTime = totalTime;
		
		// Example: with max 1 and half of totalTime gone, _SliceAmount is 0.5.
		float perc = 1 - curTime/totalTime;
		renderer.material.SetFloat("_SliceAmount", perc*max);
	}
}
