/*
 * Marks an object as inspectable. Each frame it picks the outline from two things: the highlight
 * flag, which InspectionDisplay sets, and whether that display is activated. That gives the bright
 * outline, the base outline, or the original shader.
 */
using UnityEngine;

public class InspectionItem : MonoBehaviour {
	
	public InspectionDisplay display;
	public string title;
	public string text;
	public bool isHighlighted = false;
	public GameObject object_to_highlight;
	
	private OutlineHighlight highscript;

	// Use this for initialization
	void Start () {
		if(!display) {
			display = (InspectionDisplay)FindObjectOfType(typeof(InspectionDisplay));
		}
		// The outline component comes from object_to_highlight when set, else from this object;
		// without one, Update does nothing.
		if(object_to_highlight) {
			highscript = object_to_highlight.GetComponent<OutlineHighlight>();
		}
		else {
			highscript = gameObject.GetComponent<OutlineHighlight>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(display && highscript) {
			if(display.IsActivated() && isHighlighted) {
				highscript.NewOutlineOn();
			}
			else if (display.IsActivated() && !isHighlighted) {
				highscript.BaseOutlineOn();
			}
			else {
				highscript.OriginalShaderOn();
			}
		}
	}
	
	public void EnableHighlight() {
		isHighlighted = true;
	}
	
	public void DisableHighlight() {
		isHighlighted = false;
	}
}
