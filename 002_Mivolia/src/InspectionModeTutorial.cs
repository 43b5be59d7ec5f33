/*
 * Shows one of three tutorial steps in two labels and an icon, fading them in over fadeDuration
 * when a step method is called and fading them out when the state is Disabled. Only step three
 * ends itself, on Tab; the other steps last until another method changes the state. It also
 * switches the scene's InspectionDisplay on and off.
 */
using UnityEngine;

public class InspectionModeTutorial : MonoBehaviour {
	
	public UILabel text1;
	public UILabel text2;
	public UISprite icon1;
	public UISprite icon2;
	
	private float fadeTime;
	public float fadeDuration;
	
	public string tutorialOneText1;
	public string tutorialOneText2;
	public string tutorialTwoText1;
	public string tutorialTwoText2;
	public string tutorialThreeText1;
	public string tutorialThreeText2;
	
	enum State
	{
		Disabled,
		TutorialOne,
		TutorialTwo,
		TutorialThree
	}
	
	State state;
	InspectionDisplay display;
	
	// Use this for initialization
	void Start () 
	{
		fadeTime = 0;
		// State still holds its default Disabled, so with fadeTime at 0 everything starts
		// invisible.
		UpdateGUI();
		
		display = (InspectionDisplay)FindObjectOfType(typeof(InspectionDisplay));
		state = State.Disabled;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(state)
		{
		case State.Disabled:
			// The compound assignment inside the call is overwritten by the clamped result; the
			// net effect is one decrement, kept between 0 and fadeDuration.
			fadeTime = Mathf.Clamp(fadeTime -= Time.deltaTime, 0, fadeDuration);
			break;
		case State.TutorialOne:
			fadeTime = Mathf.Clamp(fadeTime += Time.deltaTime, 0, fadeDuration);
			break;
		case State.TutorialTwo:
			fadeTime = Mathf.Clamp(fadeTime += Time.deltaTime, 0, fadeDuration);
			break;
		case State.TutorialThree:
			fadeTime = Mathf.Clamp(fadeTime += Time.deltaTime, 0, fadeDuration);
			// Steps one and two have no exit of their own.
			if(Input.GetKeyDown(KeyCode.Tab))
			{
				state = State.Disabled;
			}
			break;
		}
		
		UpdateGUI();
	}
	
	void OnGUI()
	{
	}
	
	public void TutorialOne()
	{
		state = State.TutorialOne;
		text1.text = tutorialOneText1;
		text2.text = tutorialOneText2;

	}
	
	public void TutorialTwo()
	{
		state = State.TutorialTwo;
		text1.text = tutorialTwoText1;
		text2.text = tutorialTwoText2;
	}
	
	public void TutorialThree()
	{
		state = State.TutorialThree;
		text1.text = tutorialThreeText1;
		text2.text = tutorialThreeText2;
	}
	
	void UpdateGUI()
	{
		// For example, with fadeDuration 0.5, a quarter second into a step the alpha is 0.5.
		float alpha = fadeTime / fadeDuration;
		text1.alpha = alpha;
		text2.alpha = alpha;
		
		switch(state)
		{
		case State.Disabled:
			// Disabled keeps icon1 on the fading alpha, so icon1 fades out after step one or
			// three. After step two, icon2 drops to zero at once while the text still fades.
			icon1.alpha = alpha;
			icon2.alpha = 0;
			break;
		case State.TutorialOne:
			icon1.alpha = alpha;
			icon2.alpha = 0;
			break;
		case State.TutorialTwo:
			icon1.alpha = 0;
			icon2.alpha = alpha;
			break;
		case State.TutorialThree:
			icon1.alpha = alpha;
			icon2.alpha = 0;
			break;
		}
	}
	
	/// <summary>
	/// Looks the InspectionDisplay up again on every call instead of reusing the one found in
	/// Start.
	/// </summary>
	public void ActivateInspectionMode()
	{
		display = (InspectionDisplay)FindObjectOfType(typeof(InspectionDisplay));
		display.Activate();	
	}
	
	public void DeactivateInspectionMode()
	{
		display = (InspectionDisplay)FindObjectOfType(typeof(InspectionDisplay));
		display.Deactivate();
	}
}
