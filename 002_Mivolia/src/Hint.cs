/*
 * Shows one hint text at a time and points Trackers at chosen targets, through a static instance
 * set in Awake. A hint can be shown at once, or stored as pending and shown later by a Timer or
 * once Count reaches a target. Update fades the text and every tracker in or out together through
 * one shared alpha. Once fully faded out, it stops and drops the trackers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Hint : MonoBehaviour
{
    private static Hint instance;
    private bool isDisplaying;
    public Text hintText;
    public TrackerManager trackerManager;
    private List<Tracker> trackers;
    private string nextHint;
    private Transform[] nextTargets;
    private Timer timer;
    private int currentCount;
    private int targetCount;
    private float alpha = 0f;
    public float fadeRate = 3f;

    public static Hint Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Callers add to Count. When it reaches targetCount, the pending hint is shown and both values
    /// reset. For example, after ShowHint("x", targets, 3), the third increment shows "x". While
    /// targetCount is 0, any value of 0 or more shows nextHint.
    /// </summary>
    public int Count
    {
        get
        {
            return currentCount;
        }
        set
        {
            currentCount = value;

            if (currentCount >= targetCount)
            {
                ShowNextHint();
                currentCount = 0;
                targetCount = 0;
            }
        }
    }

    void Awake()
    {
        instance = this;
        trackers = new List<Tracker>();
        timer = new Timer();
    }

    void Start()
    {
        hintText.text = string.Empty;
        hintText.SetAlpha(0f);
    }

    void Update()
    {
        if (isDisplaying)
        {
            alpha += fadeRate * Time.deltaTime;
            if (alpha > 1f)
            {
                alpha = 1f;
            }
            UpdateAlpha();
        }
        else
        {
            alpha -= fadeRate * Time.deltaTime;
            if (alpha < 0f)
            {
                alpha = 0f;

                for (int i = 0; i < trackers.Count; i++)
                {
                    trackers[i].StopTracking();
                }
                trackers.Clear();
            }
            UpdateAlpha();
        }

        if (!timer.IsFinished)
        {
            // Runs only while a timed hint is pending. When the timer reports it has finished, the
            // stored hint is shown.
            if (timer.Update())
            {
                ShowNextHint();
            }
        }
    }

    private void UpdateAlpha()
    {
        hintText.SetAlpha(alpha);
        if (trackers.Count > 0)
        {
            for (int i = 0; i < trackers.Count; i++)
            {
                trackers[i].Alpha = alpha;
            }
        }
    }

    public void ShowHint(string hint)
    {
        // The cast picks the array overload, because a bare null would fit both the Transform and
        // the Transform[] overloads.
        ShowHint(hint, (Transform[])null);
    }

    public void ShowHint(string hint, Transform target)
    {
        ShowHint(hint, new Transform[] { target });
    }

    public void ShowHint(string hint, Transform[] targets)
    {
        hintText.text = hint;
        if (targets == null || targets.Length == 0)
        {
            if (trackers.Count > 0)
            {
                for (int i = 0; i < trackers.Count; i++)
                {
                    trackers[i].StopTracking(fadeRate);
                }
                trackers.Clear();
            }
        }
        else
        {
            List<Tracker> newTrackers = new List<Tracker>();

            for (int i = 0; i < targets.Length; i++)
            {
                Transform target = targets[i];
                Tracker tracker = trackerManager.TrackTarget(target);
                // A tracker already in use for one of the new targets is taken out of the old
                // list, so the stop loop below leaves it running.
                if (trackers.Contains(tracker))
                {
                    trackers.Remove(tracker);
                }
                newTrackers.Add(tracker);
            }

            // Only trackers whose targets are not part of the new hint remain here. They fade out
            // at the current fadeRate.
            for (int i = 0; i < trackers.Count; i++)
            {
                trackers[i].StopTracking(fadeRate);
            }

            trackers = newTrackers;
        }
        isDisplaying = true;
    }

    public void ShowHint(string hint, float time)
    {
        ShowHint(hint, (Transform[])null, time);
    }

    public void ShowHint(string hint, Transform target, float time)
    {
        ShowHint(hint, new Transform[] { target }, time);
    }

    public void ShowHint(string hint, Transform[] targets, float time)
    {
        // Stores the hint without changing the one on screen. Update shows it when the timer
        // finishes.
        nextHint = hint;
        nextTargets = targets;
        timer.Reset(time);
    }

    public void ShowHint(string hint, int count)
    {
        ShowHint(hint, (Transform[])null, count);
    }

    public void ShowHint(string hint, Transform target, int count)
    {
        ShowHint(hint, new Transform[] { target }, count);
    }

    public void ShowHint(string hint, Transform[] targets, int count)
    {
        nextHint = hint;
        nextTargets = targets;
        // Count restarts from zero so earlier increments do not count toward this hint, and a
        // running timer is cleared so it cannot show it first.
        currentCount = 0;
        targetCount = count;
        timer.Reset(0f);
    }

    public void HideHint()
    {
        HideHint(fadeRate);
    }

    public void HideHint(float fadeRate)
    {
        // A positive rate replaces fadeRate for good, so later fade-ins use it too.
        if (fadeRate > 0f)
        {
            this.fadeRate = fadeRate;
        }
        else
        {
            // A rate of zero or less clears the text and stops every tracker at once instead of
            // fading.
            hintText.text = string.Empty;
            for (int i = 0; i < trackers.Count; i++)
            {
                trackers[i].StopTracking(0f, true);
            }
            trackers.Clear();
        }
        isDisplaying = false;
    }

    private void ShowNextHint()
    {
        ShowHint(nextHint, nextTargets);
        // Clearing the pending hint means a later Count or timer trigger shows an empty hint
        // rather than repeating this one.
        nextHint = string.Empty;
        nextTargets = null;
    }
}
