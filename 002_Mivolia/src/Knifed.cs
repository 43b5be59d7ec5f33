using UnityEngine;

public class Knifed : MonoBehaviour {
	public GameObject replacement;
	private bool show;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The swap needs knifed() to have been called and the replacement still inactive.
		if(replacement.activeSelf == false && show == true)
			if(Input.GetButtonUp("Fire1")){
				replacement.SetActive(true);
				// Deactivating this object stops its Update, so the swap happens once.
				this.gameObject.SetActive(false);
			}
	}
	public void knifed(){
		show = true;
	}
}
