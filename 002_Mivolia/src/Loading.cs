/*
 * Zooms this object by scaling it uniformly on mouse scroll, bounded by minZoom and maxZoom.
 */
using UnityEngine;

public class Loading : MonoBehaviour {
	
	public float minZoom;
	public float maxZoom;
	public float stepSize = .1f;
	float currZoom = 1f;
	
	void Update () {
		// Bounds are checked before stepping: with minZoom 0.55 and currZoom 0.6, one scroll down
		// gives 0.5, and the next snaps the scale to 0.55.
		if( Input.GetAxis("Mouse ScrollWheel") < 0 && currZoom > minZoom){
			currZoom -= stepSize;
			gameObject.transform.localScale -= new Vector3(stepSize,stepSize,stepSize);
		}
		else if( Input.GetAxis("Mouse ScrollWheel") < 0 && currZoom <= minZoom){
			currZoom = minZoom;
			gameObject.transform.localScale = new Vector3(minZoom,minZoom,minZoom);
		}
		
		else if(Input.GetAxis("Mouse ScrollWheel") > 0 && currZoom < maxZoom){
			currZoom += stepSize;
			gameObject.transform.localScale += new Vector3(stepSize,stepSize,stepSize);
		}
		else if(Input.GetAxis("Mouse ScrollWheel") > 0 && currZoom >= maxZoom){
			currZoom = maxZoom;
			gameObject.transform.localScale = new Vector3(maxZoom,maxZoom,maxZoom);
		}
	}
}
