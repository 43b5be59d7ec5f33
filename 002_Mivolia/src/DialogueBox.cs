/*
 * Slides a dialogue panel between a hidden and a display position and types a line into a label
 * one character at a time, playing a blip and pausing longer after punctuation. Callers set the
 * text with a Display overload, poll IsFinishedTyping, and send the box away with Hide or
 * HideImmediately; Update drives everything from one state field. A line may carry {m<n>} codes,
 * which start music track n through AudioPlayer, and [ ... ] spans, which appear in one step. A
 * click or key press during typing dumps the rest of the line. In testimony mode, back and forward
 * arrows pulse in place of the advance arrow.
 */
using UnityEngine;

public class DialogueBox : MonoBehaviour {

	// Display constants
	private const float totalRegularDialogueTime = 0.035f;
	/// <summary>
	/// Pause after ',', '.', '?' or '!', against 0.035 s for other characters; displaySpeedModifier
	/// divides both in effect.
	/// </summary>
	private const float totalDelayedDialogueTime = 0.2f;
	/// <summary>
	/// Slide duration in seconds; curHideTime runs between 0 and this value in both directions.
	/// </summary>
	private const float totalHideTime = 1f;
	private const float maxArrowAlpha = 0.75f;
	private const float totalArrowAlphaTime = 1f;
	/// <summary>
	/// Minimum gap between blips, also divided by displaySpeedModifier.
	/// </summary>
	private const float totalBlipTime = 0.08f;

	private AudioPlayer audioPlayer;

	// What is displayed
	public string dialogue; // all that is desired to be said
	private string displayedDialogue; // what has been displayed
	private int dialogueIndex; // spot in dialogue string that is read
	private float curDialogueTime; // current time in relation to displaying charactors
	private bool isNewWord =  true; // for knowing if the word is new or no - used for text wrapping

	// Main components
	public UILabel dialogueLabel;
	public UISprite dialogueBackgroundSprite;
	public UILabel speakerLabel;
	public UISprite speakerBackgroundSprite;
	public UISprite objectionSprite;

	public UISprite advanceArrowSprite;
	public UISprite backArrowSprite;
	public UISprite forwardArrowSprite;

	// Hiding/showing
	public GameObject hiddenPosition;
	private Vector3 hiddenPos;
	private Vector3 displayPos;
	/// <summary>
	/// Both slides share this value: counting up moves toward displayPos and counting down moves
	/// toward hiddenPos, so reversing mid-slide starts from the current position.
	/// </summary>
	private float curHideTime;

	// State management
	private enum State {
		Hidden,
		HideToDisplay,
		DisplayToHide,
		TypingDialogue,     // In process of displaying text
		DisplayingDialogue, // Text displayed, but not complete
	}
	private State state;

	// Other control options
	public float displaySpeedModifier = 1f;

	private float curArrowAlphaTime;
	/// <summary>
	/// Only the six-argument Display sets this; it switches the prompt from the advance arrow to
	/// the back and forward arrows.
	/// </summary>
	private bool isDisplayingTestimony;
	private int testimonyIndex;
	private int testimonyLength;

	public float backgroundAlpha = .75f;

	private float curBlipTime;
	public AudioClip blipMaleClip;
	public AudioClip blipFemaleClip;
	private AudioClip blipClip;

	public AudioClip finishClip;

	public AudioClip[] music;

	/// <summary>
	/// True only once the whole line is typed, or at once for an empty line after the slide-in;
	/// false while hidden or sliding.
	/// </summary>
	public bool IsFinishedTyping { get { return state == State.DisplayingDialogue; } }

	// Use this for initialization
	void Start () {
		// An AudioSource is added if the object has none, so the blips and the finish sound have a
		// source to play through.
		if (!audio)
			gameObject.AddComponent<AudioSource>();

		if (!audioPlayer)
			audioPlayer = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));

		audio.playOnAwake = false;
		audio.loop = false;

		hiddenPos = hiddenPosition.transform.position;
		// displayPos is where the box sits at Start, so it must be read before HideImmediately
		// moves the box to hiddenPos.
		displayPos = transform.position;

		Reset ();
		HideImmediately ();
	}

	// Update is called once per frame
	#region Update
	void Update () {
		switch (state) {
			case State.Hidden:
				break;

			case State.HideToDisplay:
				// For example, 0.5 s into the 1 s slide t1 is 0.5 and the box sits halfway; the
				// clamp makes the last frame land exactly on displayPos.
				curHideTime += Time.deltaTime;
				if (curHideTime >= totalHideTime) {
					curHideTime = totalHideTime;
					transform.position = displayPos;
					speakerLabel.alpha = 1f;
					dialogueLabel.alpha = 1f;
					// An empty line skips typing, which would otherwise index into an empty
					// string.
					if (dialogue.Length > 0)
						state = State.TypingDialogue;
					else
						state = State.DisplayingDialogue;
				}
				float t1 = curHideTime/totalHideTime;
				transform.position = Vector3.Lerp(hiddenPos, displayPos, t1);
				break;

			case State.DisplayToHide:
				// Counts down from wherever curHideTime stands, so hiding during a slide-in
				// retraces only the distance already covered.
				curHideTime -= Time.deltaTime;
				if (curHideTime <= 0f) {
					curHideTime = 0f;
					transform.position = hiddenPos;
					// The backgrounds are cleared only once the box is fully hidden, so they stay
					// visible while it slides out.
					speakerBackgroundSprite.alpha = 0f;
					dialogueBackgroundSprite.alpha = 0f;
					state = State.Hidden;
				}
				float t2 = curHideTime/totalHideTime;
				transform.position = Vector3.Lerp(hiddenPos, displayPos, t2);
				break;

			case State.TypingDialogue:
				if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
					// Stops one short of the end, so the timed branch appends the last character
					// on the next frame, plays its blip and switches to DisplayingDialogue; for
					// "Hi." this loop adds 'H' and 'i' and the next frame adds '.'.
					while (dialogueIndex < dialogue.Length - 1) {
						char c = dialogue[dialogueIndex];
					
						// Command codes
						if (c == '{') {
							string code = "";
							for (int i=dialogueIndex+1; i<dialogue.Length; i++) {
								if (dialogue[i] == '}') {
									ProcessCommandCode(code);
									dialogueIndex = i+1;
									if (dialogueIndex < dialogue.Length)
										c = dialogue[dialogueIndex];
									else
										c = '\0';
									break;
								} else {
									code += dialogue[i];
								}
							}
						}
					
						// No line breaks are inserted for characters added here, unlike the timed
						// path.
						displayedDialogue += c;
						dialogueIndex++;
					}
					dialogueIndex = dialogue.Length-1;
					dialogueLabel.text = displayedDialogue;
				
					// The arrows light up at once even though the state stays TypingDialogue until
					// the final character is typed.
					if (isDisplayingTestimony) {
						if (testimonyIndex > 0)
							backArrowSprite.alpha = 1f;
						if (testimonyIndex < testimonyLength-1)
							forwardArrowSprite.alpha = 1f;
					} else {
						advanceArrowSprite.alpha = 1f;
					}
					
					curDialogueTime = 0;
					// Zero delay and a full blip timer make the next frame type the final
					// character with a blip.
					curBlipTime = totalBlipTime;
				} else {
					curBlipTime += Time.deltaTime;
					// Types at most one character per frame, however large the frame time.
					curDialogueTime -= (Time.deltaTime * displaySpeedModifier);
					if (curDialogueTime <= 0f) {
						char c = dialogue[dialogueIndex];
					
						// Command codes
						if (c == '{') {
							string code = "";
							for (int i=dialogueIndex+1; i<dialogue.Length; i++) {
								if (dialogue[i] == '}') {
									ProcessCommandCode(code);
									dialogueIndex = i+1;
									if (dialogueIndex < dialogue.Length)
										c = dialogue[dialogueIndex];
									else
										c = '\0';
									break;
								} else {
									code += dialogue[i];
								}
							}
						} else if (c == '[') {
							string display = c+"";
							for (int i=dialogueIndex+1; i<dialogue.Length; i++) {
								display += dialogue[i];
								if (dialogue[i] == ']') {
									displayedDialogue += display;
									dialogueIndex = i+1;
									if (dialogueIndex < dialogue.Length)
										c = dialogue[dialogueIndex];
									else
										c = '\0';
									break;
								}
							}
						}
					
						// Handle the line wrapping
						if (c == ' ' || c == '\n') {
							isNewWord = true;
						} else if (isNewWord) {
							// Read rest of word
							string curWord = "";
							char temp = c;
							// Collects from the current character up to the next space or newline;
							// the i < Length-1 test keeps dialogue[i] in range, so the line's
							// final character is never counted.
							for (int i=dialogueIndex; temp != ' ' && temp != '\n' && i<dialogue.Length-1; i++, temp = dialogue[i]) {
								curWord += temp;
							}
						
							// get rest of line that has already been printed
							string processedText = dialogueLabel.processedText;
							int lastNewLine = processedText.Length-1;
							// Walks back to the last '\n' in the label's processed text; if there
							// is none, lastNewLine ends at -1 and becomes 0, so the whole text
							// counts as the current line.
							while (lastNewLine >= 0 && processedText[lastNewLine] != '\n') {
								lastNewLine--;
							}
							lastNewLine++;
							string curLine = processedText.Substring(lastNewLine, processedText.Length-lastNewLine);
						
							// Combine rest of line with new word
							string newLine = curLine + curWord;
						
							// if length greater, insert newline
							if (dialogueLabel.font.CalculatePrintedSize(newLine, dialogueLabel.supportEncoding, dialogueLabel.symbolStyle).x * dialogueLabel.cachedTransform.localScale.x > dialogueLabel.lineWidth) 
								displayedDialogue += '\n';
						
							// Stays false until a space or newline is typed, so each word is
							// measured only once.
							isNewWord = false;
						}
						
						// At speed 1 a blip plays at most every 0.08 s, and at speed 2 every 0.04
						// s; characters typed in between are silent.
						if (curBlipTime >= totalBlipTime/displaySpeedModifier) {
							audio.PlayOneShot(blipClip);
							curBlipTime = 0f;
						}
					
						displayedDialogue += c;
						dialogueLabel.text = displayedDialogue;
						dialogueIndex++;
						// After the last character the box switches to DisplayingDialogue, which
						// keeps pulsing the arrows on every frame.
						if (dialogueIndex >= dialogue.Length) {
							if (isDisplayingTestimony) {
								backArrowSprite.alpha = 1f;
								forwardArrowSprite.alpha = 1f;
							} else {
								advanceArrowSprite.alpha = 1f;
							}
							state = State.DisplayingDialogue;
							UpdateArrows();
						} else {
							// The delay is set after this character is shown, so punctuation holds
							// back the character that follows it.
							if (c == ',' || c == '.' || c == '?' || c == '!')
								curDialogueTime = totalDelayedDialogueTime;
							else
								curDialogueTime = totalRegularDialogueTime;
						}
					}
				}
				break;

			case State.DisplayingDialogue:
				UpdateArrows();
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Pulses the arrow alpha over a 1 s cycle, where (sin(2πt)+1)/2 gives 0.5 at t = 0, 1 at t =
	/// 0.25 and 0 at t = 0.75.
	/// </summary>
	private void UpdateArrows () {
		if (isDisplayingTestimony) {
			curArrowAlphaTime += Time.deltaTime;
			if (curArrowAlphaTime >= totalArrowAlphaTime) {
				curArrowAlphaTime -= totalArrowAlphaTime;
			}
			float t = curArrowAlphaTime/totalArrowAlphaTime;
			float value = (Mathf.Sin(t * 2f * Mathf.PI) + 1f) / 2f;
			// The back arrow shows only past the first statement and the forward arrow only before
			// the last; at index 0 of length 3, only the forward arrow pulses.
			if (testimonyIndex > 0)
				backArrowSprite.alpha = value;
			else
				backArrowSprite.alpha = 0f;
			if (testimonyIndex < testimonyLength-1)
				forwardArrowSprite.alpha = value;
			else
				forwardArrowSprite.alpha = 0f;
		} else {
			curArrowAlphaTime += Time.deltaTime;
			if (curArrowAlphaTime >= totalArrowAlphaTime) {
				curArrowAlphaTime -= totalArrowAlphaTime;
			}
			float t = curArrowAlphaTime/totalArrowAlphaTime;
			float value = (Mathf.Sin(t * 2f * Mathf.PI) + 1f) / 2f;
			advanceArrowSprite.alpha = value;
		}
	}

	/// <summary>
	/// Reset clears the text at once; the box slides out only from a shown or sliding-in state, and
	/// a call while Hidden or already sliding out changes nothing else.
	/// </summary>
	public void Hide () {
		Reset();
		speakerLabel.alpha = 0f;
		dialogueLabel.alpha = 0f;
		if (state == State.TypingDialogue || state == State.DisplayingDialogue || state == State.HideToDisplay)
			state = State.DisplayToHide;
	}

	/// <summary>
	/// Snaps to hiddenPosition's current position and zeroes curHideTime, so the next Display
	/// slides in from the start.
	/// </summary>
	public void HideImmediately () {
		Reset();
		speakerLabel.alpha = 0f;
		dialogueLabel.alpha = 0f;
		speakerBackgroundSprite.alpha = 0f;
		dialogueBackgroundSprite.alpha = 0f;
		curHideTime = 0f;
		transform.position = hiddenPosition.transform.position;
		state = State.Hidden;
	}

	#endregion

	#region Display

	public void Display (string speaker, string dialogue) {
		Display (speaker, dialogue, true, 1f);
	}
	
	public void Display (string speaker, string dialogue, float displaySpeedModifier) {
		Display (speaker, dialogue, true, displaySpeedModifier);
	}
	
	public void Display(string speaker, string dialogue, bool isMale, float displaySpeedModifier) {
		// Reset must come first because it empties dialogue and hides the arrows; the new values
		// are written after it.
		Reset();
		this.dialogue = dialogue;
		this.displaySpeedModifier = displaySpeedModifier;
		speakerLabel.text = speaker;
		testimonyIndex = 0;
		testimonyLength = 0;
		isDisplayingTestimony = false;
		
		if (isMale)
			blipClip = blipMaleClip;
		else
			blipClip = blipFemaleClip;
		curBlipTime = totalBlipTime;
		
		// From Hidden the box slides in first; if already shown it types at once (an empty line
		// shows at once); sliding out it turns back; sliding in it keeps sliding and then types the
		// new line.
		if (state == State.Hidden) {
			speakerBackgroundSprite.alpha = backgroundAlpha;
			dialogueBackgroundSprite.alpha = backgroundAlpha;
			state = State.HideToDisplay;
		} else if (state == State.DisplayToHide) {
			state = State.HideToDisplay;
		} else  if (state == State.DisplayingDialogue && dialogue.Length > 0) {
			state = State.TypingDialogue;
		}
	}

	/// <summary>
	/// The overload called here clears the testimony fields, so index, length and the flag must be
	/// set after it.
	/// </summary>
	public void Display (string speaker, string dialogue, bool isMale, float displaySpeedModifier, int index, int length) {
		Display (speaker, dialogue, isMale, displaySpeedModifier);
		testimonyIndex = index;
		testimonyLength = length;
		isDisplayingTestimony = true;
	}

	public void Finish () {
		if (isDisplayingTestimony) {
			audio.PlayOneShot(finishClip);
		} else {
			audio.PlayOneShot(finishClip);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Leaves the state and position untouched, so callers decide where the box goes; curBlipTime
	/// starts full so the first typed character blips.
	/// </summary>
	private void Reset() {
		speakerLabel.text = string.Empty;
		dialogueLabel.text = string.Empty;
		dialogue = "";
		displayedDialogue = "";
		dialogueIndex = 0;
		curDialogueTime = 0f;
		isNewWord = true;
		advanceArrowSprite.alpha = 0f;
		backArrowSprite.alpha = 0f;
		forwardArrowSprite.alpha = 0f;
		curArrowAlphaTime = 0f;
		curBlipTime = totalBlipTime;
	}

	/// <summary>
	/// Only 'm' codes act: "m2" plays music[2] through audioPlayer, an index at or past the array
	/// length is ignored, and a non-numeric suffix makes int.Parse throw.
	/// </summary>
	private void ProcessCommandCode(string code) {
		if (code.Length == 0)
			return;

		// Process music
		if (code[0] == 'm' && code.Length > 1) {
			int index = int.Parse(code.Substring(1));
			if (index < music.Length) {
				audioPlayer.Play(music[index]);
			}
		}
	}
}
