/*
 * Button for one answer in a multiple-choice step. It stores the step and its own index, and
 * reports that index when clicked.
 */
using UnityEngine;

public class MultipleChoiceButton : MonoBehaviour 
{
	MultipleChoiceStep mcs;
	int index;
	UISprite sprite;
	UILabel label;
	
	void Start() 
	{
		// The sprite and label found here are what the alpha property fades together.
		sprite = transform.GetComponentInChildren<UISprite>();
		label = transform.GetComponentInChildren<UILabel>();
		
		// disable the button
		gameObject.SetActive(false);
	}
	
	public float alpha 
	{
		get {
			return sprite.alpha;
		}
		set {
			sprite.alpha = value;
			label.alpha = value;
		}
	}
	
	public MultipleChoiceStep MultipleChoiceStep 
	{
		set {
			mcs = value;
		}
		get {
			return mcs;
		}
	}
	
	public int Index
	{
		set {
			index = value;
		}
		get {
			return index;
		}
	}
	
	void OnClick() 
	{
		// A button not yet linked to a step ignores clicks.
		if (mcs) {
			mcs.SubmitAnswer(index);
		}
	}
}
