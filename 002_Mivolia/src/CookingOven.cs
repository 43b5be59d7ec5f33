using UnityEngine;

/// <summary>
/// Objects that enter without a startCooking receiver are ignored, because the message is sent with
/// DontRequireReceiver.
/// </summary>
public class CookingOven : MonoBehaviour {

	void Start () {
	
	}
	

	void Update () {
	
	}

    //checking if trigger has been entered
    void OnTriggerEnter(Collider col)
    {
        //tell whatever entered the oven to start cooking.
        col.SendMessage("startCooking", SendMessageOptions.DontRequireReceiver);
    }
}
