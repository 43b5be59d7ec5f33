using UnityEngine;

public class inspectActivate : MonoBehaviour {
	public GameObject go;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void interact()
	{

		// Only an attached rigidbody is handed to physics before go is shown.
		if (rigidbody) 
		{
			rigidbody.isKinematic= false; 
		}

		go.SetActive (true);

	
	}
}
