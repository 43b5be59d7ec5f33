/*
 * Passes a click to the assigned CheckChoiceStep's SubmitAnswer; ignored when none is assigned.
 */
using UnityEngine;

public class CheckChoiceButton : MonoBehaviour {

	private CheckChoiceStep ccs;

	public CheckChoiceStep CheckChoiceStep { get { return ccs; } set { ccs = value; } }

	void OnClick () {
		if (ccs)
			ccs.SubmitAnswer ();
	}
}
