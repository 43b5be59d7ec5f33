/*
 * Runs a testimony as one Step that shows testimonyDialogue line by line in the dialogue box.
 * StartStep shows the current line, starts the testimony music and has UpdateStep fade the
 * indicators in from their hidden anchors. Once typing finishes, Left/A and Right/D move between
 * lines and Space raises an objection. An objection switches the music, sets nextStep from the
 * current line and shows the label for one second, after which UpdateStep returns true.
 * testimonyIndex persists between runs, so the next StartStep resumes on the line after the
 * objected one.
 */
using UnityEngine;

public class TestimonyStep : Step {
	public DialogueBox dialogueBox;
	public AudioPlayer musicPlayer; //like speech audio, this can be different from the object which plays the music gameobject
	public string speaker;
	public string[] testimonyDialogue;
	public Step[] objectionSteps;
	/// <summary>
	/// Shared index into testimonyDialogue, objectionSteps and objectionMusic.
	/// </summary>
	int testimonyIndex = 0;

	public UISprite[] testimonyIndicators;
	public Transform[] testimonyIndicatorHiddenPositions;
	/// <summary>
	/// Lerp endpoints, captured once in Start from the anchors and the indicators' placed
	/// positions.
	/// </summary>
	Vector3[] indicatorHiddenPositions;
	Vector3[] indicatorDisplayPositions;
	float curIndicatorDisplayTime;
	public float totalIndicatorDisplayTime = 0.5f;
	
	public UILabel objectionLabel;
	float curObjectionTime;
	
	public AudioClip testimonyMusic;
	public AudioClip[] objectionMusic;
	public AudioClip objectionSound;

	public bool isMale = true;

	enum State { Testimony, Objection }
	State state;

	void Start() {
		// A length mismatch is only logged, and Start carries on.
		if(testimonyDialogue.Length != objectionSteps.Length) {
			Debug.LogError("ERROR: In TestimonyStep, testimony and objection arrays must have equal length!");
		}
		if(testimonyDialogue.Length != objectionMusic.Length) {
			Debug.LogError("ERROR: In TestimonyStep, testimony and music arrays must have equal length!");
		}
		if(testimonyIndicators.Length != testimonyIndicatorHiddenPositions.Length) {
			Debug.LogError("ERROR: In TestimonyStep, indicator and hidden indicator arrays must have equal length!");
		}

		// Unassigned references fall back to the first matching object found in the scene.
		if(!dialogueBox) {
			dialogueBox = (DialogueBox)FindObjectOfType(typeof(DialogueBox));
		}
		if(!musicPlayer) {
			musicPlayer = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
		}

		indicatorHiddenPositions = new Vector3[testimonyIndicators.Length];
		indicatorDisplayPositions = new Vector3[testimonyIndicators.Length];
		for(int i = 0; i < testimonyIndicators.Length; i++) {
			indicatorHiddenPositions[i] = testimonyIndicatorHiddenPositions[i].position;
			indicatorDisplayPositions[i] = testimonyIndicators[i].transform.position;
			testimonyIndicators[i].alpha = 0.0f;
			testimonyIndicators[i].gameObject.SetActive(false);
		}

		objectionLabel.alpha = 0.0f;
	}

	public override void StartStep() {
		dialogueBox.Display(speaker, testimonyDialogue[testimonyIndex], isMale, 1.0f, testimonyIndex, testimonyDialogue.Length);
		for(int i = 0; i < testimonyIndicators.Length; i++) {
			testimonyIndicators[i].gameObject.SetActive(true);
			testimonyIndicators[i].alpha = 0.0f;
		}
		curIndicatorDisplayTime = 0.0f;

		if(testimonyMusic) {
			musicPlayer.Play(testimonyMusic);
		}
		else {
			musicPlayer.Stop();
		}
		state = State.Testimony;
	}

	public override bool UpdateStep() {
		switch(state) {
			case State.Testimony:
				// The clamp caps t at 1. Example: with 0.5 total and 0.1 s frames, t runs 0.2, 0.4
				// and so on up to 1, then fading stops.
				if(curIndicatorDisplayTime < totalIndicatorDisplayTime) {
					curIndicatorDisplayTime += Time.deltaTime;
					if(curIndicatorDisplayTime > totalIndicatorDisplayTime) {
						curIndicatorDisplayTime = totalIndicatorDisplayTime;
					}
					float t = curIndicatorDisplayTime / totalIndicatorDisplayTime;
					for(int i = 0; i < testimonyIndicators.Length; i++) {
						testimonyIndicators[i].transform.position = Vector3.Lerp(indicatorHiddenPositions[i], indicatorDisplayPositions[i], t);
						testimonyIndicators[i].alpha = t;
					}
				}

				// Key presses are ignored while the line is still typing.
				if(dialogueBox.IsFinishedTyping) {
					if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
						StepBack();
					}
					else if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {
						StepForward();
					}
					else if(Input.GetKeyDown(KeyCode.Space)) {
						Objection();
					}
				}
				break;

			case State.Objection:
				// Counts down the one second set in Objection, then hides the label and ends the
				// step.
				curObjectionTime -= Time.deltaTime;
				if(curObjectionTime <= 0.0f) {
					objectionLabel.alpha = 0.0f;
					return true;
				}
				break;
		}

		return false;
	}

	void StepBack() {
		// Paging is clamped at both ends and does not wrap.
		if(testimonyIndex > 0) {
			dialogueBox.Finish();
			testimonyIndex--;
			dialogueBox.Display(speaker, testimonyDialogue[testimonyIndex], isMale, 1.0f, testimonyIndex, testimonyDialogue.Length);
		}
	}

	void StepForward() {
		if(testimonyIndex < testimonyDialogue.Length-1) {
			dialogueBox.Finish();
			testimonyIndex++;
			dialogueBox.Display(speaker, testimonyDialogue[testimonyIndex], isMale, 1.0f, testimonyIndex, testimonyDialogue.Length);
		}
	}

	void Objection() {
		audio.PlayOneShot(objectionSound);
		objectionLabel.alpha = 1.0f;
		curObjectionTime = 1.0f;
		dialogueBox.HideImmediately();
		
		if(musicPlayer) {
			// A null entry for this line stops the music.
			if(objectionMusic[testimonyIndex]) {
				musicPlayer.Play(objectionMusic[testimonyIndex]);
			}
			else {
				musicPlayer.Stop();
			}
		}
		// The next step is picked before the index advances. Example: with 3 lines at index 2,
		// objectionSteps[2] is chosen and the index wraps to 0.
		nextStep = objectionSteps[testimonyIndex];

		testimonyIndex++;
		if(testimonyIndex >= testimonyDialogue.Length) {
			testimonyIndex = 0;
		}

		// Indicators are reset to hidden and inactive so StartStep can fade them in again.
		for(int i = 0; i < testimonyIndicators.Length; i++) {
			testimonyIndicators[i].transform.position = indicatorHiddenPositions[i];
			testimonyIndicators[i].alpha = 0.0f;
			testimonyIndicators[i].gameObject.SetActive(false);
		}
		state = State.Objection;
	}

	public override void FinishStep() {
	}
}
