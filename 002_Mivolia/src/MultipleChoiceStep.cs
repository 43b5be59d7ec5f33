/*
 * Offers buttons for several choices and holds the sequence until one is picked. It then sets the
 * next step to the matching entry in choiceSteps.
 */
using UnityEngine;

public class MultipleChoiceStep : Step
{
	public MultipleChoiceButton[] choiceButtons;
	public Step[] choiceSteps;
	
	enum State
	{
		FadingInChoices,
		WaitingForChoice,
		ChoiceSelected
	};
	
	State state;
	
	void Start ()
	{
		// The mismatch is only logged. A click on a button with no matching step would then index
		// past the end of choiceSteps.
		if (choiceButtons.Length != choiceSteps.Length) {
			Debug.LogError("ERROR: In MultipleChoiceStep, choice button and step arrays must have equal length!");
		}
		
		// Each button gets this step and its array position, which SubmitAnswer later uses as the
		// choice index.
		for (int i = 0; i < choiceButtons.Length; i++) {
			choiceButtons[i].MultipleChoiceStep = this;
			choiceButtons[i].Index = i;
		}
	}
	
	public override void StartStep()
	{
		// make the buttons appear
		for (int i = 0; i < choiceButtons.Length; i++) {
			choiceButtons[i].alpha = 1;
			choiceButtons[i].gameObject.SetActive(true);
		}
		// The cursor is freed so the buttons can be clicked, and it is locked again once an answer
		// is given.
		Screen.lockCursor = false;
		state = State.WaitingForChoice;
	}
	
	public override bool UpdateStep()
	{
		switch(state)
		{
		case State.FadingInChoices:
			// fading in the choices is not supported yet
			break;
		case State.WaitingForChoice:
			// wait
			break;
		case State.ChoiceSelected:
			// choice has been made, move to the next step
			return true;
		}
		
		return false;
	}
	
	public override void FinishStep()
	{
		
	}
	
	public void SubmitAnswer(int index)
	{
		// Only the first click while waiting counts. Later clicks are ignored once the state is
		// ChoiceSelected.
		if (state == State.WaitingForChoice) {
			for (int i = 0; i < choiceButtons.Length; i++) {
				choiceButtons[i].alpha = 0;
				choiceButtons[i].gameObject.SetActive(false);
			}
			Screen.lockCursor = true;
			nextStep = choiceSteps[index];
			state = State.ChoiceSelected;
		}
	}
}
