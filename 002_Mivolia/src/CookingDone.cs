using UnityEngine;

public class CookingDone : MonoBehaviour
{
	public cookingMama cookMama;
	public StepManager finishEvent;
	public int placeCount;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Received through SendMessageUpwards from children; finishEvent plays once, on the count
	/// reaching zero.
	/// </summary>
	void ObjectPlaced()
	{
		placeCount--;
		if( placeCount == 0)
		{
            UnityEngine.Debug.Log("Cooking is now Finished");
            finishEvent.Play();
            UnityEngine.Debug.Log("did we play?");
		}

	}
}
