using UnityEngine;

public class ObjectionStep : Step {

	private DialogueBox dialogueBox;

	// How long the objection is displayed before auto disappearing
	private float curObjectionTime;

	public UILabel objectionLabel;

	public AudioClip objectionSound;

	// Use this for initialization
	void Start () {
		if (!dialogueBox)
			dialogueBox = (DialogueBox)FindObjectOfType(typeof(DialogueBox));

		objectionLabel.alpha = 0f;

		if (!audio)
			gameObject.AddComponent<AudioSource>();
	}

	public override void StartStep () {
		audio.PlayOneShot(objectionSound);
		
		objectionLabel.alpha = 1f;
		// The objection stays on screen for one second before the step ends.
		curObjectionTime = 1f;
		// The box is cleared at once so the objection is not drawn over a line.
		dialogueBox.HideImmediately();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public override bool UpdateStep () {
		curObjectionTime -= Time.deltaTime;
		if (curObjectionTime <= 0f) {
			objectionLabel.alpha = 0f;
			return true;
		}
		return false;
	}

	public override void FinishStep () {

	}
}
