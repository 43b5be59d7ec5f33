using UnityEngine;

public class headLook : MonoBehaviour {
	
	GameObject player;
	Camera cam;
	Animator anim;
	Avatar avatar;
	bool look;
	public float headOffset = 0.1f;
	public float weight = 0.2f; 

	Vector3 target;
	Vector3 currentLook = Vector3.zero; 

	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		cam = Camera.main;
	
	anim = GetComponent<Animator>();
	avatar = anim.avatar;
	
	}
	
	// Update is called once per frame
	void Update () {
		// The player may appear after this object starts, so the lookup is retried.
		if (player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
		}
		if (player == null) return;
		// is the player within 3m of us?
		if (Vector3.Distance(player.transform.position, transform.position) < 3 ) {
			// Aims at the main camera, not the player object, raised by headOffset.
			target = cam.transform.position + Vector3.up*headOffset;
			look = true;
		} else {
			target = Vector3.zero;
			look = false; 
		}

		// Factor 4 times deltaTime: at 60 fps each frame closes about 6.7% of the gap, which
		// smooths the head turn.
		currentLook = Vector3.Lerp(currentLook, target, Time.deltaTime*4);
	}

	// The animator takes look-at settings only from its IK pass; out of range the head relaxes.
	void OnAnimatorIK(int layerIndex) {
		anim.SetLookAtPosition(currentLook);
		anim.SetLookAtWeight (look ? weight : 0f);
	}
}
