/*
 * Shows an instruction text over a background sprite, fading both in over totalFadeTime, waiting
 * for any key, then fading both out before reporting completion. StartStep hides the shared
 * DialogueBox at once and must precede UpdateStep, which drives the fades from its state.
 */
using UnityEngine;

public class InstructionStep : Step {

	private DialogueBox dialogueBox;

	public string text;

	public float totalFadeTime = 0.5f;

	public UISprite backgroundSprite;
	public UILabel textLabel;

	private float curFadeTime;

	private enum State {
		FadingIn,
		Displaying,
		FadingOut
	}
	private State state;

	// Runs on activation, so it hides the step before any StartStep; a Start could run after it.
	void Awake () {
		if (!dialogueBox)
			dialogueBox = (DialogueBox)FindObjectOfType(typeof(DialogueBox));

		backgroundSprite.alpha = 0f;
		backgroundSprite.gameObject.SetActive(false);
		textLabel.alpha = 0f;
		textLabel.gameObject.SetActive(false);

		state = State.FadingIn;
	}

	public override void StartStep () {
		dialogueBox.HideImmediately();
		backgroundSprite.gameObject.SetActive(true);
		backgroundSprite.alpha = 0f;
		textLabel.gameObject.SetActive(true);
		textLabel.text = text;
		textLabel.alpha = 0f;
		// curFadeTime starts at 0 so the fade-in begins fully transparent.
		curFadeTime = 0f;
		
		state = State.FadingIn;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public override bool UpdateStep () {
		switch (state) {
		case State.FadingIn:
			curFadeTime += Time.deltaTime;
			if (curFadeTime >= totalFadeTime) {
				curFadeTime = totalFadeTime;
				state = State.Displaying;
			}
			// For example, 0.25 s into a 0.5 s fade both alphas are 0.5.
			float t1 = curFadeTime/totalFadeTime;
			backgroundSprite.alpha = t1;
			textLabel.alpha = t1;
			break;
		case State.Displaying:
			if (Input.anyKeyDown) {
				state = State.FadingOut;
			}
			break;
		case State.FadingOut:
			// Counts down from totalFadeTime, where the fade-in left curFadeTime clamped.
			curFadeTime -= Time.deltaTime;
			if (curFadeTime <= 0f) {
				curFadeTime = 0f;
				backgroundSprite.alpha = 0f;
				backgroundSprite.gameObject.SetActive(false);
				textLabel.alpha = 0f;
				textLabel.gameObject.SetActive(false);
				// Returns true only after both objects are transparent and deactivated.
				return true;
			}
			float t2 = curFadeTime/totalFadeTime;
			backgroundSprite.alpha = t2;
			textLabel.alpha = t2;
			break;
		default:
			break;
		}
		return false;
	}

	public override void FinishStep () {

	}
}
