/*
 * Shows a modal popup that pauses the game, sizes its background to fit the text and closes on a
 * left click. Start records the background's minimum size and its padding around the text, then
 * hides itself. ShowPopup sets the text, sets timeScale to 0 and turns Update on. Update waits out
 * delayTimer before accepting the click, then restores timeScale to 1 and raises Finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Popup : MonoBehaviour
{
    private State state;
    private static Popup instance;
    public Text popupText;
    public Image popupBackground;
    private float minWidth;
    private float minHeight;
    private float widthDifference;
    private float heightDifference;
    public Timer delayTimer;

    public event Action Finished;

    public static Popup Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        minWidth = popupBackground.rectTransform.GetWidth();
        minHeight = popupBackground.rectTransform.GetHeight();
        // The padding between background and text is stored so that every later size keeps the
        // same margin around the text.
        widthDifference = minWidth - popupText.rectTransform.GetWidth();
        heightDifference = minHeight - popupText.rectTransform.GetHeight();
        // Update stays off until ShowPopup turns it on.
        enabled = false;
        EnableChildren(false);
    }

    void Update()
    {
        switch (state)
        {
        case State.Hide:
            break;
        case State.Show:
            // Time is paused here, so the delay is advanced with unscaled time. Clicks made before
            // the delay ends are ignored.
            if (delayTimer.IsFinished || delayTimer.Update(Time.unscaledDeltaTime))
            {
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    // Time scale is set back to 1 rather than to any earlier value.
                    Time.timeScale = 1f;
                    EnableChildren(false);
                    enabled = false;
                    state = State.Hide;
                    if (Finished != null)
                    {
                        Finished();
                    }
                }
            }
            break;
        }
    }

    public void ShowPopup(string text)
    {
        popupText.text = text;
        // Example: a background 200 wide around text 180 wide gives 20 of padding. Text preferring
        // 300 makes the background 320, and text preferring 100 gives 120, which is raised to the
        // 200 minimum.
        float width = popupText.preferredWidth + widthDifference;
        if (width < minWidth)
        {
            width = minWidth;
        }
        popupBackground.rectTransform.SetWidth(width);
        float height = popupText.preferredHeight + heightDifference;
        if (height < minHeight)
        {
            height = minHeight;
        }
        popupBackground.rectTransform.SetHeight(height);
        delayTimer.Reset();
        Time.timeScale = 0f;
        EnableChildren(true);
        enabled = true;
        state = State.Show;
    }

    private void EnableChildren(bool enable)
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            transform.GetChild(i).gameObject.SetActive(enable);
        }
    }

    private enum State
    {
        Hide,
        Show
    }
}
