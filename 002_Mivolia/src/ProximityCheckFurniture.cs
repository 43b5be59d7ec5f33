using UnityEngine;

public class ProximityCheckFurniture : MonoBehaviour 
{
	
	public GameObject thePlayer;
	public float distanceLimit = 5.0f;
	
	void Start () 
	{
		// Grab a ref to the Player.
		thePlayer = GameObject.FindGameObjectWithTag("Player");
	}

	void Update()
	{
		if(thePlayer){
			
			// If distance between this object and player is greater than distance limit, turn object off.
			if(Vector3.Distance(transform.position, thePlayer.transform.position) > distanceLimit)
				gameObject.SetActive(false);
			
		}else{
			// Retries every frame until an object tagged Player exists.
			thePlayer = GameObject.FindGameObjectWithTag("Player");
		}
	}
}
