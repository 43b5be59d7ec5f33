/*
 * Runs a free-response questionnaire on an animated tablet. It first collects the player's name,
 * ID and email, then shows one question per page and posts all the fields to a server form. Update
 * runs a state machine: Opening spins and grows the tablet, PageChangeClose fades the text and
 * flips the tablet half shut, and PageChangeOpen flips it back and restores the buttons that fit
 * the new page. NextPage and PreviousPage only start a flip from the Open or Identification
 * states. OnGUI draws either the identity fields or the answer area, and both fade with the shared
 * textAlpha. Confirming the submission starts a coroutine that saves the identity and sends the
 * form.
 */
using UnityEngine;
using System.Collections;

public class FreeResponseManager : MonoBehaviour {
	private enum FRState {
		Identification, 
		Opening, 
		Open, 
		PageChangeClose, 
		PageChangeOpen, 
		Closing
	};
	public float mouseCamMoveRange = 15.0f;

	// Player identification, specific level number, URL and key to server
	public int levelid;
	public string playerName;	
	public string playerID;
	public string playerEmail;
	public string serverURL = "http://answers.example:8888/addAnswers.php";
	public string secretKey = "";

	/// <summary>
	/// hasSubmittedIdentification is set by NextPage from the identity page and cleared by
	/// PreviousPage on question 0. hasTransitionedFromIdentification changes only at the midpoint
	/// of a flip, so the view swaps while the text is invisible.
	/// </summary>
	bool hasSubmittedIdentification;
	bool hasTransitionedFromIdentification;

	public string[] questions;
	/// <summary>
	/// answers is read at questionIndex and at fixed indices in submitForm, so it needs at least as
	/// many entries as questions.
	/// </summary>
	public string[] answers;

	/// <summary>
	/// Kept between 0 and questions.Length - 1 by the clamps at the flip midpoint.
	/// </summary>
	int questionIndex;

	// Textarea offsets and dimensions
	public float nameXOffset;
	public float nameYOffset;
	public float nameWidth;
	public float nameLength;
	
	public float idXOffset;
	public float idYOffset;
	public float idWidth;
	public float idLength;

	public float emailXOffset;
	public float emailYOffset;
	public float emailWidth;
	public float emailLength;

	public float answerXOffset;
	public float answerYOffset;
	public float answerWidth;
	public float answerLength;
	
	public GUIStyle style;

	// Text fading variables
	bool nextPage = true;
	/// <summary>
	/// True makes textAlpha fall each frame, false makes it rise.
	/// </summary>
	bool isFadingText = true;
	float textAlpha;
	string defaultAnswer = "Write your answer here!";

	// Text scrolling variable
	Vector2 scrollPosition;

	// UI references
	public UILabel identificationPrompt;
	public UILabel questionField;
	public UIButton previousPageButton;
	UISlicedSprite previousPageSlicedSprite;
	UILabel previousPageLabel;
	public UIButton nextPageButton;
	UISlicedSprite nextPageSlicedSprite;
	UILabel nextPageLabel;
	public UIButton submitButton;
	UISlicedSprite submitSlicedSprite;
	UILabel submitLabel;

	public UISlicedSprite submissionBackground;
	public UILabel submissionLabel;
	public UIButton confirmSubmissionButton;
	public UIButton cancelSubmissionButton;

	// Reference to the tablet object
	public GameObject tablet;

	// Tablet animation variables
	public float textFadeTime;
	public int openTabletRotationsCount;
	/// <summary>
	/// rotations counts the spins left in Opening, and rotateTime counts down within one spin.
	/// </summary>
	int rotations;
	public float rotateSmallTabletScale;
	public float rotateLargeTabletScale;
	public float rotateDuration;
	float rotateTime;
	public float flipSmallTabletScale;
	public float flipLargeTabletScale;
	public float flipDuration;
	/// <summary>
	/// Counts down each half of a flip, and both halves last flipDuration * 0.5.
	/// </summary>
	float flipTime;

	// Debug output variables
	public string txt = "";

	/// <summary>
	/// Holds the enum's first value, Identification, until Start sets Opening.
	/// </summary>
	FRState state;

	// Use this for initialization
	void Start () {
		// Marks the level completed as soon as the scene starts; for example, levelid 3 writes the
		// key "LevelCompleted_3".
		PlayerPrefs.SetInt("LevelCompleted_"+levelid.ToString(), 1);
		state = FRState.Opening;

		hasSubmittedIdentification = false;
		hasTransitionedFromIdentification = false;

		questionIndex = 0;
		// questions must be non-empty, because index 0 is read here.
		questionField.text = questions[0];
		questionField.alpha = textAlpha;

		// Each button needs a child sprite and a child label, cached here so Update can fade them
		// every frame.
		previousPageSlicedSprite = (UISlicedSprite)previousPageButton.GetComponentInChildren(typeof(UISlicedSprite));
		nextPageSlicedSprite = (UISlicedSprite)nextPageButton.GetComponentInChildren(typeof(UISlicedSprite));
		submitSlicedSprite = (UISlicedSprite)submitButton.GetComponentInChildren(typeof(UISlicedSprite));
		previousPageSlicedSprite.alpha = textAlpha;
		nextPageSlicedSprite.alpha = textAlpha;
		submitSlicedSprite.alpha = textAlpha;

		previousPageLabel = (UILabel)previousPageButton.GetComponentInChildren(typeof(UILabel));
		nextPageLabel = (UILabel)nextPageButton.GetComponentInChildren(typeof(UILabel));
		submitLabel = (UILabel)submitButton.GetComponentInChildren(typeof(UILabel));
		previousPageLabel.alpha = textAlpha;
		nextPageLabel.alpha = textAlpha;
		submitLabel.alpha = textAlpha;

		// Hide UI buttons at start
		previousPageButton.gameObject.SetActive(false);
		nextPageButton.gameObject.SetActive(false);
		submitButton.gameObject.SetActive(false);

		// Hide GUI confirmation text and buttons
		submissionBackground.gameObject.SetActive(false);
		submissionLabel.gameObject.SetActive(false);
		confirmSubmissionButton.gameObject.SetActive(false);
		cancelSubmissionButton.gameObject.SetActive(false);

		// Resets the remaining rotations and timer for the tablet
		rotations = openTabletRotationsCount;
		rotateTime = rotateDuration;

		// Sets the tablet to the minimum scale to start with
		tablet.transform.localScale = Vector3.one * rotateSmallTabletScale;

		// PlayerPrefs returns an empty string for a missing key, so an unsaved field keeps its
		// inspector value.
		if (PlayerPrefs.GetString("PlayerName") != "")
			playerName = PlayerPrefs.GetString("PlayerName");
		if (PlayerPrefs.GetString("PlayerID") != "")
			playerID = PlayerPrefs.GetString("PlayerID");
		if (PlayerPrefs.GetString("PlayerEmail") != "")
			playerEmail = PlayerPrefs.GetString("PlayerEmail");
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha changes by 1/textFadeTime per second and is clamped to 0..1. With textFadeTime
		// 0.5, a full fade takes half a second.
		if (isFadingText) 
			textAlpha = Mathf.Clamp(textAlpha - (1/textFadeTime * Time.deltaTime), 0, 1);
		else
			textAlpha = Mathf.Clamp(textAlpha + (1/textFadeTime * Time.deltaTime), 0, 1);

		// Before the transition only the identity prompt fades. After it, the question label and
		// the submit label fade.
		if (hasTransitionedFromIdentification) {
			questionField.alpha = textAlpha;
			submitLabel.alpha = textAlpha;
		}
		else
			identificationPrompt.alpha = textAlpha;

		previousPageSlicedSprite.alpha = textAlpha;
		previousPageLabel.alpha = textAlpha;
		nextPageSlicedSprite.alpha = textAlpha;
		nextPageLabel.alpha = textAlpha;

		switch (state) {
			case FRState.Identification:
				break;
			case FRState.Opening: {
				// Opening: tablet rotates open and scales up
				rotateTime -= Time.deltaTime;

				// When a spin's timer runs out, one rotation is used up. On the last one the
				// tablet snaps to angle 0 and full scale, and the identity page fades in.
				if (rotateTime <= 0) {
					rotations--;
					if (rotations == 0) {
						rotateTime = 0;

						tablet.transform.rotation = Quaternion.AngleAxis(0, tablet.transform.up);
						tablet.transform.localScale = Vector3.one * rotateLargeTabletScale;

						questionField.text = questions[questionIndex];

						previousPageButton.gameObject.SetActive(false);
						nextPageButton.gameObject.SetActive(true);

						isFadingText = false;

						state = FRState.Identification;
						// Leaves the switch before the interpolation below, so the snapped pose is
						// kept.
						break;
					}
					else {
						rotateTime = rotateDuration;
					}
				}

				// percentTime goes from 0 to 1 over one spin, which turns the tablet from 0 to 360
				// degrees.
				float percentTime = 1 - (rotateTime / rotateDuration);
				tablet.transform.rotation = Quaternion.AngleAxis(percentTime * 360.0f, tablet.transform.up);

				// The fraction of total spinning still left. With 3 rotations it is (3-1+1)/3 = 1
				// (small scale) at the start and (1-1+0)/3 = 0 (large scale) at the end. Across
				// each spin boundary it stays at 2/3 or 1/3, so the scale does not jump.
				float percentRotations = (rotations - 1 + (1 - percentTime)) / openTabletRotationsCount;
				float percentOpenScale = 1 - percentRotations; 
				tablet.transform.localScale = Vector3.one * (percentOpenScale * rotateLargeTabletScale + percentRotations * rotateSmallTabletScale);
				break;
			}
			case FRState.Open:
				// Open: tablet is displayed and waits for input
				isFadingText = false;
				break;
			// The flip waits until textAlpha reaches exactly 0 through the clamp. Then it hides
			// the buttons, turns the tablet 0 to 180 degrees and shrinks it.
			case FRState.PageChangeClose:
				// PageChangeClose: tablet flips closed like a book being thrown back
				if (textAlpha == 0)
				{
					DisableGUI();
					flipTime -= Time.deltaTime;

					// At the midpoint the tablet sits at 180 degrees and small scale, the timer is
					// refilled for the opening half, and the next page is chosen.
					if (flipTime <= 0) {
						rotateTime = 0;
						tablet.transform.rotation = Quaternion.AngleAxis(180, tablet.transform.up);
						tablet.transform.localScale = Vector3.one * flipSmallTabletScale;
						flipTime = flipDuration*0.5f;

						// Identity was withdrawn by PreviousPage on question 0, so the flip
						// returns to the identity page.
						if (!hasSubmittedIdentification) {
							hasTransitionedFromIdentification = false;
							state = FRState.PageChangeOpen;
						}
						else {
							// The first flip after identity shows question 0 without advancing.
							// Later flips move one step in the nextPage direction.
							if (!hasTransitionedFromIdentification) {
								hasTransitionedFromIdentification = true;
								questionIndex = 0;
							} else {
								if (nextPage)
									questionIndex = Mathf.Clamp(questionIndex + 1, 0, questions.Length - 1);
								else
									questionIndex = Mathf.Clamp(questionIndex - 1, 0, questions.Length - 1);
							}
							questionField.text = questions[questionIndex];
							state = FRState.PageChangeOpen;
						}
					}
					else {
						float percentTime = 1 - (flipTime / (flipDuration*0.5f));
						tablet.transform.rotation = Quaternion.AngleAxis(percentTime * 180, tablet.transform.up);
						tablet.transform.localScale = Vector3.one * ((1-percentTime) * flipLargeTabletScale + percentTime * flipSmallTabletScale);
					}
				}
				break;
			// The reverse of the closing half: the tablet turns 180 back to 0 degrees and grows.
			// At the end the text fades in and the buttons come back.
			case FRState.PageChangeOpen:
				// PageChangeOpen: tablet flips open like a book being opened for a second time
				flipTime -= Time.deltaTime;

				if (flipTime <= 0) {
					rotateTime = 0;
					tablet.transform.rotation = Quaternion.AngleAxis(0, tablet.transform.up);
					tablet.transform.localScale = Vector3.one * flipLargeTabletScale;

					isFadingText = false;
					EnableGUI();

					// Open after identity was submitted, otherwise back to waiting on the identity
					// form.
					if (hasSubmittedIdentification)
						state = FRState.Open;
					else
						state = FRState.Identification;
				}
				else {
					float percentTime = 1 - (flipTime / (flipDuration*0.5f));
					tablet.transform.rotation = Quaternion.AngleAxis((1 - percentTime) * 180, tablet.transform.up);
					tablet.transform.localScale = Vector3.one * (percentTime * flipLargeTabletScale + (1 - percentTime) * flipSmallTabletScale);
				}
				break;
		}
	}


	void OnGUI() {
		if (hasTransitionedFromIdentification) {
			Event e = Event.current;

			GUI.color = new Color(1, 1, 1, textAlpha);
			GUI.backgroundColor = new Color(1, 1, 1, textAlpha);

			// Accounting for text area stretching
			float scrollNeeded = style.CalcHeight(new GUIContent(answers[questionIndex]), answerWidth - 20);
			if (scrollNeeded < answerLength)
				scrollNeeded = answerLength;

			// The visible part of the textarea
			scrollPosition = GUI.BeginScrollView(new Rect(Screen.width/2 + answerXOffset, Screen.height/2 + answerYOffset, answerWidth, answerLength), 
				scrollPosition, 
				new Rect(0, 0, answerWidth - 30, scrollNeeded));

			// Hiding the active  textarea
			GUI.backgroundColor = new Color(1, 1, 1, 0);

			// Set textarea control to 1 at focus start, then acquire focus immediately so users can type in the textarea immediately
			GUI.SetNextControlName("1");
			answers[questionIndex] = GUI.TextArea(new Rect(0, 0, answerWidth - 20, scrollNeeded),
				answers[questionIndex],
				style);
			GUI.FocusControl("1");

			// Allow tabs inside textarea
			TextEditor te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
			if (GUIUtility.keyboardControl == te.controlID) {
				if (e.Equals(Event.KeyboardEvent("tab"))) {
					if (answers[questionIndex].Length > te.pos) {
						answers[questionIndex] = answers[questionIndex].Insert(te.pos, "\t");
						te.pos += 1;
						te.selectPos = te.pos;
					}
				}
			}

			GUI.EndScrollView();
		}

		if (!hasTransitionedFromIdentification) {
			GUI.color = new Color(1, 1, 1, textAlpha);
			GUI.backgroundColor = new Color(0, 0, 0, 0);

			// Each caption sits 25 pixels above its field. Every position is an offset from the
			// screen centre.
			GUI.Label(new Rect(Screen.width/2 + nameXOffset, Screen.height/2 + nameYOffset - 25, nameWidth, nameLength),"Name", style);
			GUI.Label(new Rect(Screen.width/2 + idXOffset, Screen.height/2 + idYOffset - 25, idWidth, idLength), "Student ID", style);
			GUI.Label(new Rect(Screen.width/2 + emailXOffset, Screen.height/2 + emailYOffset - 25, emailWidth, emailLength), "Email", style);

			// Field backgrounds take a fifth of the text alpha, for example 0.2 when fully faded
			// in.
			GUI.backgroundColor = new Color(0, 0, 0, textAlpha * 0.2f);

			playerName = GUI.TextField(new Rect(Screen.width/2 + nameXOffset, Screen.height/2 + nameYOffset, nameWidth, nameLength), playerName, style);
			playerID = GUI.TextField(new Rect(Screen.width/2 + idXOffset, Screen.height/2 + idYOffset, idWidth, idLength), playerID, style);
			playerEmail = GUI.TextField(new Rect(Screen.width/2 + emailXOffset, Screen.height/2 + emailYOffset, emailWidth, emailLength), playerEmail, style);
		}
	}

	/// <summary>
	/// Draws a wire box in the scene view from the answer-area offsets and sizes, read as world
	/// units.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.DrawWireCube(new Vector3(
			answerXOffset + answerWidth / 2,
			answerYOffset + answerLength / 2,
			0),
			new Vector3(
				answerWidth / 2,
				answerLength / 2,
				0
			));
	}

	/// <summary>
	/// Ignored while an animation runs. On question 0 it clears the identity flag, so the flip
	/// returns to the identity form.
	/// </summary>
	public void PreviousPage() {
		if (state == FRState.Open || state == FRState.Identification) {
			if (questionIndex == 0)
				hasSubmittedIdentification = false;
			nextPage = false;

			flipTime = flipDuration*0.5f;
			isFadingText = true;
			state = FRState.PageChangeClose;
		}
	}

	public void NextPage() {
		if (state == FRState.Open || state == FRState.Identification) {
			// Leaving the identity page marks it submitted and restarts at the first question.
			if (state == FRState.Identification) {
				questionIndex = 0;
				hasSubmittedIdentification = true;
			}
			nextPage = true;
		
			flipTime = flipDuration*0.5f;
			isFadingText = true;
			state = FRState.PageChangeClose;
		}
	}

	/// <summary>
	/// Shows the confirmation panel and disables the colliders of the previous and submit buttons
	/// while it is up.
	/// </summary>
	public void Submit() {
		submissionBackground.gameObject.SetActive(true);
		submissionLabel.gameObject.SetActive(true);
		confirmSubmissionButton.gameObject.SetActive(true);
		cancelSubmissionButton.gameObject.SetActive(true);

		previousPageButton.collider.enabled = false;
		submitButton.collider.enabled = false;
	}

	public void ConfirmSubmission() {
		SubmitAnswers();
	}

	/// <summary>
	/// Undoes Submit: hides the panel and re-enables both colliders.
	/// </summary>
	public void CancelSubmission() {
		submissionBackground.gameObject.SetActive(false);
		submissionLabel.gameObject.SetActive(false);
		confirmSubmissionButton.gameObject.SetActive(false);
		cancelSubmissionButton.gameObject.SetActive(false);

		previousPageButton.collider.enabled = true;
		submitButton.collider.enabled = true;
	}

	/// <summary>
	/// The identity page shows only the next button. Question pages show the question and the
	/// previous button, plus either next or, on the last question, submit. For example, with 3
	/// questions, index 2 shows submit.
	/// </summary>
	void EnableGUI() {
		if (!hasTransitionedFromIdentification) {
			nextPageButton.gameObject.SetActive(true);
		}
		else {
			questionField.gameObject.SetActive(true);
			if (hasSubmittedIdentification)
				previousPageButton.gameObject.SetActive(true);
			if (questionIndex < questions.Length - 1)
				nextPageButton.gameObject.SetActive(true);
			else
				submitButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Called every frame during the closing half of a flip, so the buttons stay hidden until
	/// EnableGUI.
	/// </summary>
	void DisableGUI() {
		questionField.gameObject.SetActive(false);
		previousPageButton.gameObject.SetActive(false);
		nextPageButton.gameObject.SetActive(false);
		submitButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Saves the identity to PlayerPrefs so Start pre-fills it next time, then posts it. The form
	/// has fixed slots for three questions and answers, with placeholders when fewer questions
	/// exist.
	/// </summary>
	IEnumerator submitForm() {
		Debug.Log(Network.player.ipAddress);

		WWWForm form = new WWWForm();

		// Admin will specify URL and quantity of answers
		PlayerPrefs.SetString("PlayerName", playerName);
		PlayerPrefs.SetString("PlayerID", playerID);
		PlayerPrefs.SetString("PlayerEmail", playerEmail);
		form.AddField("name", playerName);
		form.AddField("stid", playerID);
		form.AddField("email", playerEmail);
		form.AddField("levelid", levelid);
		form.AddField("quest1", questions[0]);
		if(questions.Length > 1)
			form.AddField("quest2", questions[1]);
		else
			form.AddField("quest2", "N/A");
		if(questions.Length > 2)
			form.AddField("quest3", questions[2]);
		else
			form.AddField("quest3", "N/A");
		form.AddField("answer1", answers[0]);
		if(questions.Length > 1)
			form.AddField("answer2", answers[1]);
		else
			form.AddField("answer2", " ");
		if(questions.Length > 2)
			form.AddField("answer3", answers[2]);
		else
			form.AddField("answer3", "");
		

		WWW web = new WWW(serverURL, form);
		
		// Suspends the coroutine until the request finishes.
		yield return web;
		
		// On success the reply is logged. On failure the label text changes and the panel buttons
		// return, so ConfirmSubmission can retry.
		if (web.error == null) {
			print("WWW Ok!: " + web.text);
		} else {
			print("WWW Error: " + web.error);
			// The player is told, and can confirm again or cancel.
			submissionLabel.text = "Your answers could not be submitted.\nPlease try again.";
			confirmSubmissionButton.gameObject.SetActive(true);
			cancelSubmissionButton.gameObject.SetActive(true);
		}
	}

	void SubmitAnswers() {
		// The confirmation message appears right away and does not wait for the server's reply; a
		// failed reply replaces it.
		StartCoroutine(submitForm());

		Debug.Log("Answers submitted!");
		submissionLabel.text = "Your answers have been submitted.\nCheck your email to confirm your submission.\nYou may now close your browser window.";

		// Hiding both buttons stops a second submission while the request is in flight.
		cancelSubmissionButton.gameObject.SetActive(false);
		confirmSubmissionButton.gameObject.SetActive(false);
	}
}
