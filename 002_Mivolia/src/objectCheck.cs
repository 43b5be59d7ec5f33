/*
 * Pressing Fire1 casts a ray forward from this object, and hitting a collider tagged Puzzle swaps
 * from the fps object to the puzzle camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class objectCheck : MonoBehaviour {
	public GameObject fps;
	public GameObject puzzleCam;
	public static objectCheck Instance; 

	// Use this for initialization
	void Start () {
		Instance = this;
		// The puzzle camera starts hidden until the swap.
		puzzleCam.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {

		RaycastHit hit;
		if (Input.GetButtonDown("Fire1"))
		{
			if (Physics.Raycast (this.transform.position, this.transform.TransformDirection(Vector3.forward), out hit)) {
				Debug.Log("shoot");
				if (hit.collider.tag == "Puzzle") {
					puzzleCam.SetActive (true);
					fps.SetActive (false);
				}
				
			}

		}
	}
}
