/*
 * Asks a question through the shared DialogueBox, then shows four checkboxes, a submit button and
 * a background once typing ends, and branches to one of sixteen follow-up steps by which boxes
 * were checked. Start links the button back to this step so its click reaches SubmitAnswer.
 * StartStep must run before UpdateStep so the question is displayed and the state reset.
 * UpdateStep moves through the states on each call, but only SubmitAnswer sets ChoicesSelected,
 * after which UpdateStep returns true.
 */
using UnityEngine;

public class CheckChoiceStep : Step {

	public DialogueBox dialogueBox;
	public string speaker;
	public string dialogue;
	/// <summary>
	/// Read by index 0 to 3 in SubmitAnswer, so the order of the entries decides which bit each box
	/// sets in the choice index.
	/// </summary>
	public UICheckbox[] choiceCheckboxes;
	/// <summary>
	/// Indexed by the bit pattern of the checked boxes, where box i adds 2 to the power i; for
	/// example, boxes 0 and 2 checked give 1 + 4 = 5 and pick choiceSteps[5].
	/// </summary>
	public Step[] choiceSteps;
	public CheckChoiceButton choiceButton;
	public UISprite background;

	private enum State {
		TypingQuestion,
		FadingInChoices,
		WaitingForChoices,
		ChoicesSelected
	}
	/// <summary>
	/// UpdateStep advances this, except for the move to ChoicesSelected, which only SubmitAnswer
	/// makes.
	/// </summary>
	private State state;

	// Use this for initialization
	void Start () {
		// These checks only log and Start carries on, while SubmitAnswer reads
		// choiceCheckboxes[0..3] and choiceSteps[0..15] by fixed index.
		if (choiceCheckboxes.Length != 4)
			Debug.LogError ("ERROR: In CheckChoiceStep, choice checkboxes must be a length of EXACTLY four!");

		if (choiceSteps.Length != 16)
			Debug.LogError ("ERROR: In CheckChoiceStep, choice steps must be a length of EXACTLY sixteen!");

		// Falls back to a DialogueBox found in the scene when none is assigned in the editor.
		if (!dialogueBox)
			dialogueBox = (DialogueBox)FindObjectOfType (typeof(DialogueBox));

		for (int i = 0; i < choiceCheckboxes.Length; i++) {
			choiceCheckboxes[i].gameObject.SetActive(false);
		}
		// The back-reference is what lets the button's click reach SubmitAnswer; until it is set
		// the click does nothing.
		choiceButton.CheckChoiceStep = this;
		choiceButton.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the choices again so each run of the step starts with the question alone, whatever an
	/// earlier run left visible.
	/// </summary>
	public override void StartStep () {
		// all start conditions
		for (int i = 0; i < choiceCheckboxes.Length; i++) {
			choiceCheckboxes[i].gameObject.SetActive(false);
		}
		choiceButton.gameObject.SetActive(false);
		background.gameObject.SetActive(false);
		
		dialogueBox.Display(speaker, dialogue);
		// Resetting the state here matters, because a state left at ChoicesSelected would make
		// UpdateStep report completion at once.
		state = State.TypingQuestion;
	}

	public override bool UpdateStep () {
		// update based on state
		switch (state) {
		case State.TypingQuestion:
			// The choices appear only once the box reports the line fully typed, which also
			// happens at once for an empty question after the slide-in.
			if (dialogueBox.IsFinishedTyping) {
				for (int i = 0; i < choiceCheckboxes.Length; i++) {
					choiceCheckboxes[i].gameObject.SetActive(true);
				}
				choiceButton.gameObject.SetActive(true);
				background.gameObject.SetActive(true);

				state = State.FadingInChoices;
			}
			break;
		// Lasts a single UpdateStep call and applies no fade, because the controls were already
		// fully shown above.
		case State.FadingInChoices:
			state = State.WaitingForChoices;
			break;
		// Nothing happens here; the state leaves only when SubmitAnswer accepts a selection.
		case State.WaitingForChoices:

			break;
		case State.ChoicesSelected:
			return true;
		default:
			break;
		}
		return false;
	}
	
	public void SubmitAnswer () {
		// This guard ignores clicks made before the choices are shown or after a submission.
		if (state == State.WaitingForChoices) {
			// make sure that there are are only two options marked
			int numSelected = 0;
			for (int i = 0; i < choiceCheckboxes.Length; i++) {
				if (choiceCheckboxes[i].isChecked)
					numSelected++;
			}
			// Any count other than two returns with the checkboxes still shown and unchanged, so
			// the player can adjust them and submit again.
			if (numSelected != 2)
				return;
			
			// reset all choices and hide checkboxes
			bool[] choicesChecked = new bool[choiceCheckboxes.Length];
			// Each box's state is copied before the box is hidden, so the branch below works from
			// this fixed snapshot.
			for (int i = 0; i < choiceCheckboxes.Length; i++) {
				choicesChecked[i] = choiceCheckboxes[i].isChecked;
				choiceCheckboxes[i].gameObject.SetActive(false);
			}
			choiceButton.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
			
			// Code is used because there are 16 possibilities
			if (!choicesChecked[0] && !choicesChecked[1] && !choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[0];
			else if ( choicesChecked[0] && !choicesChecked[1] && !choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[1];
			else if (!choicesChecked[0] &&  choicesChecked[1] && !choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[2];
			else if ( choicesChecked[0] &&  choicesChecked[1] && !choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[3];
			else if (!choicesChecked[0] && !choicesChecked[1] &&  choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[4];
			else if ( choicesChecked[0] && !choicesChecked[1] &&  choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[5];
			else if (!choicesChecked[0] &&  choicesChecked[1] &&  choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[6];
			else if ( choicesChecked[0] &&  choicesChecked[1] &&  choicesChecked[2] && !choicesChecked[3])
				nextStep = choiceSteps[7];
			else if (!choicesChecked[0] && !choicesChecked[1] && !choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[8];
			else if ( choicesChecked[0] && !choicesChecked[1] && !choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[9];
			else if (!choicesChecked[0] &&  choicesChecked[1] && !choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[10];
			else if ( choicesChecked[0] &&  choicesChecked[1] && !choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[11];
			else if (!choicesChecked[0] && !choicesChecked[1] &&  choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[12];
			else if ( choicesChecked[0] && !choicesChecked[1] &&  choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[13];
			else if (!choicesChecked[0] &&  choicesChecked[1] &&  choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[14];
			else if ( choicesChecked[0] &&  choicesChecked[1] &&  choicesChecked[2] &&  choicesChecked[3])
				nextStep = choiceSteps[15];
			
			// Set after nextStep, so the next UpdateStep call returns true with the follow-up
			// already chosen.
			state = State.ChoicesSelected;
		}
	}

	public override void FinishStep () {

	}
}
