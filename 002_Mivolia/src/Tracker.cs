using UnityEngine;

/// <summary>
/// On-screen marker that follows a world target; a tracker with no target is free for reuse.
/// </summary>
public abstract class Tracker : MonoBehaviour
{
    private Transform target;
    private bool isStopping;
    private float stopTime;
    protected bool isVisible;

    public Transform Target
    {
        get
        {
            return target;
        }
    }

    public abstract float Alpha { get; set; }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (isStopping)
        {
            stopTime -= Time.deltaTime;
            if (stopTime <= 0f)
            {
                StopTracking();
            }
        }

        if (target == null)
        {
            isVisible = false;
            return;
        }

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(target.position);
        transform.position = screenPoint;
        isVisible = !isStopping && screenPoint.z > 0f;
    }

    public void StartTracking(Transform target)
    {
        this.target = target;
        isStopping = false;
        Alpha = 1f;
    }

    public void StopTracking()
    {
        target = null;
        isStopping = false;
        isVisible = false;
    }

    public void StopTracking(float fadeRate)
    {
        StopTracking(fadeRate, false);
    }

    /// <summary>
    /// Hides the tracker and lets it go once a fade at fadeRate is over, or at once.
    /// </summary>
    public void StopTracking(float fadeRate, bool immediately)
    {
        if (immediately || fadeRate <= 0f)
        {
            StopTracking();
            return;
        }
        isVisible = false;
        isStopping = true;
        stopTime = 1f / fadeRate;
    }
}
