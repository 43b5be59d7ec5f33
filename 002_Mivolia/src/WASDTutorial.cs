/*
 * Fades two UI icons in while a Player-tagged collider is inside this trigger and out after it
 * leaves, and separately fades a full-screen black overlay away over the first four seconds.
 */
using UnityEngine;

public class WASDTutorial : MonoBehaviour 
{
	public UISprite    icon1;
	public UISprite    icon2;
	
	private float      fadeTime;
	public float      fadeDuration;
	
	public Texture2D   blank;
	private bool   isDisplaying;
	/// <summary>
	/// The overlay alpha divides this by a fixed 4.0, so it starts opaque and reaches zero with it.
	/// </summary>
	private float  initialFadeInTime = 4.0f;
	
	private void Start()
	{
		fadeTime    = 0.0f;
		isDisplaying = false;
		icon1.alpha = 0.0f;
		icon2.alpha = 0.0f;
    }

	private void Update()
	{
		if(isDisplaying){
			fadeTime += Time.deltaTime;
			fadeTime = Mathf.Clamp(fadeTime, 0.0f, fadeDuration);
		}else{
			fadeTime -= Time.deltaTime;
			fadeTime = Mathf.Clamp(fadeTime, 0.0f, fadeDuration);
		}
		
		UpdateGUI();
    }

	private void OnGUI()
	{
		if(initialFadeInTime > 0){
			// OnGUI can run more than once per frame, so only the repaint subtracts deltaTime.
			if(Event.current.type == EventType.Repaint)
				initialFadeInTime -= Time.deltaTime;
			if(initialFadeInTime < 0.0f)
				initialFadeInTime = 0.0f;
			
			GUI.color = new Color(0.0f, 0.0f, 0.0f, initialFadeInTime / 4.0f);
			GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), blank);
			
		}
	}
	
	public void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
			isDisplaying = true;
	}
	
	public void OnTriggerExit(Collider col)
	{
		if(col.tag == "Player")
			isDisplaying = false;
	}
	
	private void UpdateGUI()
	{
		// fadeTime is clamped to 0..fadeDuration, so t runs 0 to 1; 0.15 of 0.3 gives half alpha.
		float t = fadeTime / fadeDuration;
		icon1.alpha = t;
		icon2.alpha = t;
		
	}
	
}
