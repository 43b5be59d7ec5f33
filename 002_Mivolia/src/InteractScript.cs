using UnityEngine;

public class InteractScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Sends "interact" to the first collider within 3 units straight ahead; colliders with no
		// receiver are skipped without error.
		if (Input.GetButtonDown ("Fire1")) {
			
			RaycastHit hit;
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			if(Physics.Raycast(transform.position, forward, out hit, 3.0f))
			{
				hit.collider.SendMessage("interact", SendMessageOptions.DontRequireReceiver);

				Debug.Log ("hit: " + hit.collider.name);
			}
		}
	}
}
