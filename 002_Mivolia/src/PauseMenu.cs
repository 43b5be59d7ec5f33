using UnityEngine;
using System;

/// <summary>
/// Toggles the pause with the pause key: stops time, frees the cursor and shows the menu. A resume
/// puts back the cursor lock that was there when the pause began.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	public static PauseMenu Instance;
	public KeyCode pauseKey = KeyCode.Escape;
	public GameObject menu;
	private bool isPaused;
	private bool wasLocked;

	public event Action<bool> Paused;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		if (menu) {
			menu.SetActive(false);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(pauseKey)) {
			SetPaused(!isPaused);
		}
	}

	private void SetPaused(bool pause)
	{
		isPaused = pause;
		Time.timeScale = pause ? 0f : 1f;
		if (pause) {
			wasLocked = Screen.lockCursor;
		}
		Screen.lockCursor = !pause && wasLocked;
		if (menu) {
			menu.SetActive(pause);
		}
		if (Paused != null) {
			Paused(pause);
		}
	}
}
