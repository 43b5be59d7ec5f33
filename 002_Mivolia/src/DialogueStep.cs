using UnityEngine;

/// <summary>
/// Speaks a line of subtitles and optional voice clip, first turning the speaker toward a target
/// and optionally easing the player's view onto the speaker.
/// </summary>
public class DialogueStep : Step 
{
	public MythosAnimator speaker;
	public EmoteState emote;
	public AudioPlayer audioPlayer;
	public AudioClip dialogueClip;
	private bool waitForAudioClipToFinish = true;
	public string[] text;
	private int textIndex;
	private float curTime;
	public float totalTime;
	public float buffer;
	private float bufferTime;
	public Transform turnToTarget;
	public bool matchTargetRotation;
	private Quaternion targetRot;
	private bool isFinishedSpeaking;
	public float turnSpeed = 180;
	public bool lookAtSpeaker;
	private Player player;
	private Camera cam;
	private Quaternion startLookAtRot;
	private Quaternion finishLookAtRot;
	private float curLookAtTime;
	public float totalLookAtTime;
	private bool isLookingAtSpeaker = false;
	private SubtitleManager subtitle;
	public bool waitUntilFinished = true;
	private bool isPlaying = false;
	
	enum State
	{
		Turning,
		Speaking
	};
	
	State state;
	
	void Start () 
	{
		if (!audioPlayer) {
			audioPlayer = GameObject.Find("Dialogue Player").GetComponent<AudioPlayer>();
		}
		if (!player) {
			player = (Player)FindObjectOfType(typeof(Player));
		}
		if (!subtitle) {
			subtitle = (SubtitleManager)FindObjectOfType(typeof(SubtitleManager));
			if (!subtitle) {
				Debug.LogError("In DialogueStep " + name + ", create and assign a Subtitle object!");
			}
		}
		cam = Camera.main;
		bufferTime = buffer;
	}
	
	void Update () 
	{
		if (!waitUntilFinished) {
			if (isPlaying) {
				Dialogue();
			}
		}
	}
	
	public override void StartStep() 
	{
		// Every path that finishes the step unsubscribes again, so the handler is not left
		// attached.
		PauseMenu.Instance.Paused += OnPause;
		
		// if we have an audio clip and we want to override the total time, make sure to set the total time to the length of the clip
		if (dialogueClip && waitForAudioClipToFinish) {
			// With a clip, subtitle timing follows the clip length; without one, a non-positive
			// time falls back to 2 seconds.
			totalTime = dialogueClip.length;
		} else if (totalTime <= 0) {
			totalTime = 2;
		}
		
		if (speaker) {
			if (turnToTarget) {
				if (matchTargetRotation) {
					targetRot = turnToTarget.rotation;
				} else {
					targetRot = Quaternion.LookRotation(turnToTarget.position - speaker.transform.position);
				}
				// Only the yaw is kept, so the speaker turns about the vertical axis and never
				// tilts.
				targetRot.eulerAngles = new Vector3(0, targetRot.eulerAngles.y, 0);
				
				// if the angle between the speaker and the target is greater than one degree, start turning
				if (Quaternion.Angle(speaker.transform.rotation, targetRot) > 1) {
					state = State.Turning;
				} else {
					speaker.Emote(emote);
					state = State.Speaking;
				}
			} else {
				speaker.Emote(emote);
				state = State.Speaking;
			}
		} else {
			state = State.Speaking;
		}
		
		// set up the look at variables if we are looking at the speaker
		if (speaker && lookAtSpeaker) {
			// A non-positive duration would divide by zero in the ease below, so it becomes one
			// second.
			if (totalLookAtTime <= 0) {
				totalLookAtTime = 1;
			}
			
			// compute the start and finish rotations for the look at
			startLookAtRot = Quaternion.Euler(cam.transform.rotation.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0);
			
			// A child named "LookAt" gives a better aim point than the speaker's root, which sits
			// at the feet.
			Transform lookAt = speaker.transform.FindChild("LookAt");
			if (lookAt) {
				finishLookAtRot = Quaternion.LookRotation(lookAt.position - cam.transform.position);
			} else {
				finishLookAtRot = Quaternion.LookRotation(speaker.transform.position - cam.transform.position);
			}
			isLookingAtSpeaker = false;
		} else {
			// Marked done up front so the finish check waits only on speech.
			isLookingAtSpeaker = true;
		}
		
		if (dialogueClip) {
			AudioSource src = null;
			if (speaker) {
				src = speaker.audio;
			}
			audioPlayer.Stop();
			audioPlayer.Play(dialogueClip, src);
		}
		
		textIndex = 0;
		curTime = 0;
		curLookAtTime = 0;
		bufferTime = buffer;
		if (text.Length > 0) {
			// Each line gets an equal share, e.g. 6 seconds over 3 lines shows each for 2 seconds.
			subtitle.Display(text[textIndex], totalTime/text.Length);
		}
		isFinishedSpeaking = false;
		isPlaying = true;
	}
	
	public override bool UpdateStep()
	{
		// In non-blocking mode Update drives the dialogue and the sequence moves on at once; the
		// pause handler stays until Dialogue ends.
		if (!waitUntilFinished) {
			if (!isPlaying) {
				PauseMenu.Instance.Paused -= OnPause;
			}
			return true;
		} else {
			return Dialogue();
		}
	}
	
	public override void FinishStep() 
	{
		PauseMenu.Instance.Paused -= OnPause;
		
		if (audioPlayer.audio.isPlaying) {
			audioPlayer.Stop();
		}
	}
	
	private bool Dialogue()
	{
		if (!isFinishedSpeaking) {
			switch(state)
			{
			case State.Turning:
				speaker.transform.rotation = Quaternion.RotateTowards(speaker.transform.rotation, targetRot, turnSpeed * Time.deltaTime);
				if (Quaternion.Angle(speaker.transform.rotation, targetRot) <= 1) {
					speaker.Emote(emote);
					state = State.Speaking;
				}
				break;
			case State.Speaking:
				curTime += Time.deltaTime;
				if (curTime < totalTime) {
					// The next line is shown only when the previous one has expired; past the last
					// index nothing more is shown.
					if (!subtitle.IsDisplaying) {
						textIndex++;
						if (textIndex < text.Length) {
							subtitle.Display(text[textIndex], totalTime/text.Length);
						}
					}
				} else {
					curTime = totalTime;
					// After the full time, waits a further buffer seconds before counting speech
					// as finished.
					bufferTime -= Time.deltaTime;
					if (bufferTime <= 0) {
						bufferTime = 0;
						isFinishedSpeaking = true;
					}
				}
				break;
			}
		}
		
		// compute the look at state
		if (lookAtSpeaker && !isLookingAtSpeaker) {
			curLookAtTime += Time.deltaTime;
			if (curLookAtTime >= totalLookAtTime) {
				// Snaps to the exact final view so rounding in the ease leaves no offset.
				curLookAtTime = totalLookAtTime;
				player.transform.rotation = Quaternion.Euler(0, finishLookAtRot.eulerAngles.y, 0); 
				cam.transform.rotation = Quaternion.Euler(finishLookAtRot.eulerAngles.x, player.transform.eulerAngles.y, 0);
				isLookingAtSpeaker = true;
			}
			
			// modify the lerp to ease in and out
			float t = curLookAtTime/totalLookAtTime; // value from 0 to 1 indicating how far along we are
			
			if (t < 0.5f) {
				// Ease in and out: t=0.25 gives 0.125, t=0.5 gives 0.5, t=0.75 gives 0.875.
				t = (t*2) * (t*2) / 2;
			} else {
				t = ((1 - ((1-t)*2) * ((1-t)*2)) / 2) + 0.5f;
			}
			
			Quaternion lookAt = Quaternion.Lerp(startLookAtRot, finishLookAtRot, t);
			// Yaw goes on the player body and pitch on the camera, matching how the player's own
			// view is split.
			player.transform.rotation = Quaternion.Euler(0, lookAt.eulerAngles.y, 0); 
			cam.transform.rotation = Quaternion.Euler(lookAt.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0);
		}
		
		// if we are done speaking and looking at our target, return true
		if (isFinishedSpeaking && isLookingAtSpeaker) {
			isPlaying = false;
			
			PauseMenu.Instance.Paused -= OnPause;
			return true;
		}
		
		return false;
	}
	
	void OnPause(bool pause)
	{
		if (pause) {
			if (audioPlayer.IsPlaying) {
				audioPlayer.Pause();
			} else {
				// A pause with no audio playing unsubscribes, so no later resume arrives for it.
				PauseMenu.Instance.Paused -= OnPause;
			}
		} else {
			audioPlayer.Resume();
		}
	}
}
