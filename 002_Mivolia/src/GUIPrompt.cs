/*
 * Fades a set of NGUI sprites and labels in or out. curFadeTime moves toward totalFadeTime or
 * toward zero, depending on isDisplaying. Start snaps it to the end that matches isDisplaying, so
 * the scene never fades at startup.
 */
using UnityEngine;

public class GUIPrompt : MonoBehaviour {
	public float totalFadeTime = 1.0f;
	public bool isDisplaying;
	
	public UISprite[] sprites;
	public UILabel[] labels;
	
	private float curFadeTime;
	
	// Use this for initialization
	void Start () 
	{
		if(isDisplaying)
		{
			curFadeTime = totalFadeTime;
		}
		else
		{
			curFadeTime = 0;
		}
		UpdateAlpha();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDisplaying)
		{
			curFadeTime += Time.deltaTime;
		}
		else
		{
			curFadeTime -= Time.deltaTime;
		}
		
		UpdateAlpha();
	}
	
	void UpdateAlpha()
	{
		// The clamp stops the timer from drifting past either end. For example, with totalFadeTime
		// 1, half a second after isDisplaying turns on the alpha is 0.5.
		curFadeTime = Mathf.Clamp(curFadeTime, 0, totalFadeTime);
		float alpha = curFadeTime/totalFadeTime;
		
		foreach(UISprite s in sprites)
		{
			s.alpha = alpha;
		}
		foreach(UILabel l in labels)
		{
			l.alpha = alpha;
		}
	}
}
