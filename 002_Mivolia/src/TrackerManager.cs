/*
 * Hands out trackers in three tries: first one already on the target, then a free one whose Target
 * is null, and only then a new copy of the prefab under this object, added to the list. Whichever
 * is found is restarted through StartTracking.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out trackers for targets, reusing the one already on a target or a free one.
/// </summary>
public class TrackerManager : MonoBehaviour
{
    public Tracker trackerPrefab;
    private List<Tracker> trackers = new List<Tracker>();

    public Tracker TrackTarget(Transform target)
    {
        Tracker tracker = FindTracker(target);
        if (tracker == null)
        {
            // A tracker fading out through StopTracking(fadeRate) still holds its target, so it
            // becomes free for reuse only when its countdown ends.
            tracker = FindTracker(null);
        }
        if (tracker == null)
        {
            tracker = (Tracker)Instantiate(trackerPrefab);
            tracker.transform.SetParent(transform, false);
            trackers.Add(tracker);
        }
        tracker.StartTracking(target);
        return tracker;
    }

    public void StopTracking(Transform target)
    {
        Tracker tracker = FindTracker(target);
        if (tracker != null)
        {
            // Stops at once with no fade, so the tracker is free for reuse straight away.
            tracker.StopTracking();
        }
    }

    private Tracker FindTracker(Transform target)
    {
        for (int i = 0; i < trackers.Count; i++)
        {
            if (trackers[i].Target == target)
            {
                return trackers[i];
            }
        }
        return null;
    }
}
