/*
 * Shows one subtitle at a time for a given duration. Display resets the timer and activates the
 * label and optional background, and Update advances the timer and fades both. The alpha rises
 * over the first 0.2 seconds and falls over the last 0.2 seconds, and the objects are deactivated
 * when the time runs out.
 */
using UnityEngine;

public class SubtitleManager : MonoBehaviour {
	
	const float fadeTime = 0.2f;
	
	public UILabel text;
	public UISprite background;
	public bool useBackground = false;
	
	float curTime = 0.0f;
	float totalTime = 0.0f;
	
	/// <summary>
	/// Stays true from a Display call until the given time has elapsed.
	/// </summary>
	public bool IsDisplaying { get { return curTime < totalTime; } }
	
	// Use this for initialization
	void Start () 
	{
		text.gameObject.SetActive(false);
		if(background)
		{
		background.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(curTime < totalTime)
		{
			curTime += Time.deltaTime;
			if(curTime >= totalTime)
			{
				text.gameObject.SetActive(false);
				if(background)
				{
				background.gameObject.SetActive(false);
				}
			}
			
			float alpha;
			// For a 2-second subtitle, alpha rises from 0 to 0.2 s, holds at 1 until 1.8 s, then
			// falls. Below 0.4 s the ramps overlap and the fade-in branch wins: for 0.3 s, the
			// alpha is 0.75 at 0.15 s and 0.25 at 0.25 s.
			if(curTime < fadeTime)
			{
				alpha = curTime/fadeTime;
			}
			else if (curTime > totalTime - fadeTime)
			{
				alpha = (totalTime - curTime)/fadeTime;
			}
			else
			{
				alpha = 1.0f;		
			}
			
			text.alpha = alpha;
			if(background)
			{
				// Without useBackground, the background object stays active but fully transparent.
				if(useBackground)
				{
		  			background.alpha = alpha;
				}
				else
				{
		  			background.alpha = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Calling this during a subtitle replaces the text and restarts the fade-in from zero.
	/// </summary>
	public void Display(string subtitle, float time)
	{
		text.gameObject.SetActive(true);
		text.alpha = 0;
		if(background)
		{
		background.gameObject.SetActive(true);
		background.alpha = 0;
		}
		text.text = subtitle;
		curTime = 0;
		totalTime = time;
	}
}
