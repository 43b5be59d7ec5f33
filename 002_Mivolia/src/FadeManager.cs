/*
 * Draws a full-screen texture over everything, with an alpha that Update moves at a constant rate
 * toward the level FadeOverTime sets. When no texture is assigned, Awake makes a one-pixel black
 * one.
 */
using UnityEngine;

/// <summary>
/// Fades a full-screen black texture linearly toward a target level.
/// </summary>
public class FadeManager : MonoBehaviour
{
	public Texture2D texture;
	private float fade;
	private float targetFade;
	private float fadeSpeed;

	public bool IsFading { get { return fade != targetFade; } }

	void Awake()
	{
		if (!texture) {
			texture = new Texture2D(1, 1);
			texture.SetPixel(0, 0, Color.black);
			texture.Apply();
		}
	}

	void Update()
	{
		fade = Mathf.MoveTowards(fade, targetFade, fadeSpeed * Time.deltaTime);
	}

	void OnGUI()
	{
		Color color = GUI.color;
		color.a = fade;
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
	}

	public void FadeOverTime(float target, float time)
	{
		targetFade = target;
		if (time <= 0) {
			fade = target;
		} else {
			// The speed is fixed once from the current gap. For example, fading from 0 to 1 over
			// 0.5 s gives 2 per second, so Update reaches 1 after half a second.
			fadeSpeed = Mathf.Abs(target - fade) / time;
		}
	}
}
