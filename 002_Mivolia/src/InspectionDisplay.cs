/*
 * Runs a toggleable inspection view. A key press turns it on, and while it is on, each frame casts
 * a ray forward from this transform, highlights the InspectionItem it hits, and on the investigate
 * key copies that item's title and text into UI labels that fade in. InspectionItem polls
 * IsActivated and the highlight flag set here through EnableHighlight and DisableHighlight to pick
 * its outline. While StepManager.IsPlaying, the toggle key is ignored and the view is forced off
 * once. OnGUI tints the screen with a full-screen texture whose alpha eases over activateDuration
 * after each toggle.
 */
using UnityEngine;

public class InspectionDisplay : MonoBehaviour {

	public float activateDuration = 0.3f;
	public KeyCode visionKey;
	public KeyCode investigateKey;
	public KeyCode closeKey;
	public AudioClip activateSound;
	public AudioClip highlightSound;
	public AudioClip selectSound;
	public AudioClip deselectSound;
	public bool enableScrollTutorial;
	public Texture2D blank;
	
	/// <summary>
	/// Item currently highlighted. Every path in Update calls DisableHighlight on the old item
	/// before replacing or clearing it, so at most one item carries the highlight.
	/// </summary>
	private InspectionItem highlightedContextInfo = null;
	public UISlicedSprite background;
	public UILabel title;
	public UILabel text;
	public UIDraggablePanel dragPanel;
	public UISprite scrollTutorial;
	private UnityEngine.AudioSource activateSource;
	private UnityEngine.AudioSource highlightSource;
	private UnityEngine.AudioSource selectSource;
	private UnityEngine.AudioSource deselectSource;
	
	/// <summary>
	/// Alphas set in the editor, captured in Start as the fully faded-in levels before the widgets
	/// are zeroed.
	/// </summary>
	private float maxBackgroundAlpha;
	private float maxScrollAlpha;
	private bool sightActivated = false;
	private bool isDisplaying = false;
	/// <summary>
	/// Latch so Deactivate runs only on the first frame a step is playing; it is cleared again once
	/// no step plays.
	/// </summary>
	private bool forceDeactivation = false;
	private bool initialized = false;
	private float fadeTime = 0.0f;
	public float fadeDuration = 0.0f;
	/// <summary>
	/// Counts from 0 up to activateDuration after each toggle; OnGUI reads it to ease the screen
	/// tint.
	/// </summary>
	private float activateTime = 0.0f;
	private float scrollAlphaTime = 0.0f;
	
	void Awake() {
		// Each clip gets its own AudioSource (no loop, not on awake, volume 1), so the sounds can
		// play over one another.
		activateSource = AddAudio(activateSound, false, false, 1.0f);
		highlightSource = AddAudio(highlightSound, false, false, 1.0f);
		selectSource = AddAudio(selectSound, false, false, 1.0f);
		deselectSource = AddAudio(deselectSound, false, false, 1.0f);
	}
	
	void Start () {
		// Start replaces the inspector references with objects looked up by name, so these named
		// objects must exist in the scene.
		background = (UISlicedSprite)GameObject.Find("Context Background").GetComponent(typeof(UISlicedSprite));
		title = (UILabel)GameObject.Find("Context Title").GetComponent(typeof(UILabel));
		text = (UILabel)GameObject.Find("Context Text").GetComponent(typeof(UILabel));
		dragPanel = (UIDraggablePanel)GameObject.Find("Draggable Panel").GetComponent(typeof(UIDraggablePanel));
		scrollTutorial = (UISprite)GameObject.Find("Scroll Tutorial Graphic").GetComponent(typeof(UISprite));
		
		// Starting at the full duration puts OnGUI at its end state: with sight off, Lerp(1, 0, 1)
		// gives alpha 0, so nothing flashes on load.
		activateTime = activateDuration;
		
		maxBackgroundAlpha = background.alpha;
		maxScrollAlpha = dragPanel.verticalScrollBar.alpha;
		
		background.alpha = 0.0f;
		title.alpha = 0.0f;
		text.alpha = 0.0f;
		dragPanel.verticalScrollBar.alpha = 0.0f;
		title.text = string.Empty;
		text.text = string.Empty;
		initialized = true;
	}
	
	void Update () {
		// If Start has not run yet, Update runs it and skips the rest of this frame.
		if(!initialized) {
			Start();
			return;
		}
		if(!StepManager.IsPlaying) {
			if(Input.GetKeyDown(visionKey)) {
				sightActivated = !sightActivated;
				activateTime = 0.0f;
				title.text = string.Empty;
				text.text = string.Empty;
				isDisplaying = false;
				activateSource.Play();
			}
			forceDeactivation = false;
		}
		else if(!forceDeactivation) {
			if(sightActivated) {
				Deactivate();
			}
			forceDeactivation = true;
		}
		if(sightActivated) {
			Vector3 origin = transform.position;
		    Vector3 direction = transform.forward;
			RaycastHit hit;
		    // The ray has no range limit, so the nearest collider straight ahead of any kind
		    // blocks items behind it.
		    if(Physics.Raycast(origin, direction, out hit)) {
				Debug.Log(hit.collider.gameObject.ToString());
				InspectionItem info = (InspectionItem)hit.collider.GetComponent(typeof(InspectionItem));
				if(info) {
					// Acts only when a different item is hit, so the highlight sound plays once
					// per change rather than every frame.
					if(highlightedContextInfo != info) {
						if(highlightedContextInfo) {
							highlightedContextInfo.DisableHighlight();
						}
						highlightedContextInfo = info;
						highlightedContextInfo.EnableHighlight();
						highlightSource.Play();
					}
					if(Input.GetKeyDown(investigateKey)) {
						title.text = info.title;
						text.text = info.text;
						dragPanel.verticalScrollBar.scrollValue = 0.0f;
						isDisplaying = true;
						selectSource.Play();
					}
				}
				else {
					if(highlightedContextInfo) {
						highlightedContextInfo.DisableHighlight();
						highlightedContextInfo = null;
					}
					// The close key is checked only when the ray hits a collider that is not an
					// item; looking at nothing or at an item does not close the text.
					if(isDisplaying && Input.GetKeyDown(closeKey)) {
						isDisplaying = false;
						deselectSource.Play();
					}
				}
		    }
		    else if(highlightedContextInfo) {
				highlightedContextInfo.DisableHighlight();
				highlightedContextInfo = null;
		    }
			if(isDisplaying){
				// fadeTime goes from 0 to fadeDuration and is turned into a 0..1 fade below; a
				// fadeDuration of 0 shows and hides at once.
				fadeTime = Mathf.Clamp(fadeTime + Time.deltaTime, 0.0f, fadeDuration);
				dragPanel.Scroll(Input.GetAxis("Mouse ScrollWheel"));
				
				// The first scroll-wheel movement turns the tutorial off; this component never
				// turns it back on.
				if(enableScrollTutorial && Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0.0f) {
					enableScrollTutorial = false;
				}
			}
			else {
				fadeTime = Mathf.Clamp(fadeTime - Time.deltaTime, 0.0f, fadeDuration);
			}
		}
		else {
			// When sight is off, the text, fade and tutorial drop to zero at once instead of
			// fading.
			isDisplaying = false;
			fadeTime = 0.0f;
			scrollAlphaTime = 0.0f;
			if(highlightedContextInfo) {
				highlightedContextInfo.DisableHighlight();
				highlightedContextInfo = null;
			}
		}
		// Example: fadeDuration 0.5 and fadeTime 0.2 give fade 0.4, so the background is drawn at
		// 0.4 × maxBackgroundAlpha.
		float fade = fadeDuration > 0.0f ? fadeTime/fadeDuration : (isDisplaying ? 1.0f : 0.0f);
		
		// The text is cleared only when fully faded out, so it stays readable during the fade-out.
		if(fade == 0.0f) {
			title.text = string.Empty;
			text.text = string.Empty;
		}
		
		background.alpha = maxBackgroundAlpha * fade;
		title.alpha = fade;
		text.alpha = fade;
		// A bar size below 1 means the text is longer than the view, so the scrollbar fades with
		// the panel; otherwise it stays hidden.
		if(dragPanel.verticalScrollBar.barSize < 1.0f) {
			dragPanel.verticalScrollBar.alpha = maxScrollAlpha * fade;
		}
		else {
			dragPanel.verticalScrollBar.alpha = 0.0f;
		}
		if(sightActivated) {
			// The tutorial graphic fades in while text is shown and the tutorial is still enabled,
			// and fades out over fadeDuration otherwise.
			if(isDisplaying && enableScrollTutorial) {
				Debug.Log("Should Display");
				scrollAlphaTime = Mathf.Clamp(scrollAlphaTime + Time.deltaTime, 0.0f, fadeDuration);
				scrollTutorial.alpha = fadeDuration > 0.0f ? scrollAlphaTime/fadeDuration : 1.0f;
				scrollAlphaTime = fadeTime;
			}
			else {
				scrollAlphaTime = Mathf.Clamp(scrollAlphaTime - Time.deltaTime, 0.0f, fadeDuration);
				scrollTutorial.alpha = fadeDuration > 0.0f ? scrollAlphaTime/fadeDuration : 0.0f;
			}
		}
		else {
			scrollTutorial.alpha = 0.0f;
			scrollAlphaTime = 0.0f;
		}
		activateTime = Mathf.Clamp(activateTime + Time.deltaTime, 0.0f, activateDuration);
	}
	
	void OnGUI() {
		if(sightActivated) {
			// Example: with activateDuration 0.3, 0.15 s after turning on gives t = 0.5 and alpha
			// Lerp(1, 0.15, 0.5) = 0.575. It settles at a 0.15 tint while on and at 0 when off.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f, 0.15f, activateTime/activateDuration));
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blank);
		}
		else {
			GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f, 0.0f, activateTime/activateDuration));
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blank);
		}
	}
	
	public bool IsActivated () {
		return sightActivated;
	}
	
	/// <summary>
	/// Same reset as the toggle key in Update: restarts the tint ease, empties the labels, drops
	/// the display and plays the activate sound.
	/// </summary>
	public void Activate () {
		sightActivated = true;
		activateTime = 0.0f;
		title.text = string.Empty;
		text.text = string.Empty;
		isDisplaying = false;
		activateSource.Play();
	}
	
	/// <summary>
	/// Update calls this when a step starts playing; the highlight is cleared on the next Update
	/// because sight is now off.
	/// </summary>
	public void Deactivate () {
		sightActivated = false;
		activateTime = 0.0f;
		title.text = string.Empty;
		text.text = string.Empty;
		isDisplaying = false;
		activateSource.Play();
	}
	
	UnityEngine.AudioSource AddAudio (AudioClip clip, bool loop, bool playAwake, float vol) {
        UnityEngine.AudioSource newAudio = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
	}
}
