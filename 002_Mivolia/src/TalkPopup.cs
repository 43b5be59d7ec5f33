using UnityEngine;

public class TalkPopup : MonoBehaviour
{ 
	
	public KeyCode talkKey;                   // This is the talk key that the player will press to engage in conersation.
	
	public Texture2D GUITex;                  // The texture to use for displaying the "Use" GUI.
	public float GUIScale = 1.0f;             // When drawing our GUI Texture, how big it should be scaled by.
	
	/// <summary>
	/// Kept between 0 and GUIFadeDuration; the prompt's alpha is GUIFadeTime / GUIFadeDuration.
	/// </summary>
	public float GUIFadeTime;                 // Keeps track of how long GUI has been faded.
	public float GUIFadeDuration = 0.3f;      // Duration of our fading texture.
	
	public bool isDisplaying;				  // Is the GUITexture currently shown on the screen?
	public bool canDisplay = true;            // Can the NPC display "Use" prompt? This can be set my StepManager.

	private void Start()
	{
		
	}

	private void Update()
	{
		
		// Update our GUI fading texture.
		if(canDisplay){
			if(isDisplaying)
				GUIFadeTime += Time.deltaTime;
			else
				GUIFadeTime -= Time.deltaTime;
			GUIFadeTime = Mathf.Clamp(GUIFadeTime, 0.0f, GUIFadeDuration);
		}else{
			// When display is disallowed, the prompt vanishes at once instead of fading.
			GUIFadeTime = 0.0f;
		}
		
	}

	private void OnGUI()
	{
		
		// If GUIFadeTime is greater than zero, we're either floating a texture, or fading it out.
		if(GUIFadeTime > 0.0f){
			
			// Find out ratio of GUIFadeDuration to GUIFadeTime, clamped between 0 and 1.
			// This is used to erase the floaty affect a bit for a more natural feel, plus I think it looks nice.
			float t = GUIFadeTime / GUIFadeDuration;
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, t);
			// Centred horizontally with its bottom edge at 95% of screen height. A 64 px texture
			// at scale 1 on a 1080 px screen starts at y 962.
			GUI.DrawTexture(new Rect((Screen.width * 0.5f) - GUITex.width * GUIScale / 2.0f, Screen.height * 0.95f - GUITex.height * GUIScale, GUITex.width * GUIScale, GUITex.height * GUIScale), GUITex);
			
		}
	}
	
	// Called every time an NPC enters our trigger volume.
	// Flashes the "Use" key.
	private void OnTriggerEnter(Collider col)
	{
		
		// Check to make sure this collider is an NPC.
		NPC npc = (NPC)col.GetComponent(typeof(NPC));
		if(npc)
			isDisplaying = true;
		
	}
	
	// Called every time an NPC stays in our trigger volume.
	// Checks for the appropriate "Use" key to be pressed.
	private void OnTriggerStay(Collider col)
	{
		
		// A series of condition checks to make sure this collider is an NPC, and display the prompt.
		NPC npc = (NPC)col.GetComponent(typeof(NPC));
		// && binds tighter than ||, so StepManager.IsPlaying alone hides the prompt, whatever the
		// collider.
		if(npc && isDisplaying && Input.GetKeyDown(talkKey) || StepManager.IsPlaying)
			isDisplaying = false;
		else if(npc)
			isDisplaying = true;
	}
	
	// Called every time an NPC leaves our trigger volume.
	// Hides "Use" prompt from view.
	private void OnTriggerExit(Collider col)
	{
		
		NPC npc = (NPC)col.GetComponent(typeof(NPC));
		if(npc)
			isDisplaying = false;
			
		
		
	}

}
