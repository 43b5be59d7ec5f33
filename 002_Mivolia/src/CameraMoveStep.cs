using UnityEngine;

/// <summary>
/// Flies the camera from start to finish over totalTime; an unset start or finish uses the camera's
/// own pose at step start.
/// </summary>
public class CameraMoveStep : Step
{
    public enum Movement
    {
        Linear,
        EaseIn,    // quadratic lerp, preferably with a niiice curve
        EaseOut,   // quadratic lerp, also preferably with a niiice curve
        EaseInEaseOut  // combination of the two previous Movements, niicer
    }

    public Camera cam;
    public GameObject start; // the game object the camera shall travel from
    public GameObject finish; // the game object the camera shall travel to
    private Vector3 startPos;
    private Quaternion startRot;
    private Vector3 finishPos;
    private Quaternion finishRot;
    private float curTime;  // running time
    public float totalTime = 1.0f;  // total time the camera movement should take
    public Movement movement = Movement.EaseInEaseOut;

    // Use this for initialization
    void Start()
    {
    }

    public override void StartStep()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }

        if (start != null)
        {
            startPos = start.transform.position;
            startRot = start.transform.rotation;
        }
        else
        {
            startPos = cam.transform.position;
            startRot = cam.transform.rotation;
        }

        if (finish != null)
        {
            finishPos = finish.transform.position;
            finishRot = finish.transform.rotation;
        }
        else
        {
            finishPos = cam.transform.position;
            finishRot = cam.transform.rotation;
        }

        // Reset here so a chain can replay the step.
        curTime = 0.0f;
    }

    public override bool UpdateStep()
    {
        curTime += Time.deltaTime;

        // the following happens, when this Step is finished
        if (curTime >= totalTime)
        {
            cam.transform.position = finishPos;
            cam.transform.rotation = finishRot;

            return true;
        }

        // With the default 1.0s, 0.25s in gives 0.25 before easing.
        float lerpValue = curTime / totalTime;

        switch (movement)
        {
            case Movement.Linear:
                break;
            case Movement.EaseIn:
                // Despite the label this starts fast and slows down; 0.25 becomes 0.4375.
                lerpValue = 1 - (1 - lerpValue) * (1 - lerpValue);  // Formular for Quadratic Ease In [y = 1 - (1 - x) * (1 - x)]
                break;
            case Movement.EaseOut:
                // Starts slow and speeds up; 0.25 becomes 0.0625.
                lerpValue *= lerpValue; // Formular for Quadratic Ease Out [y = x * x]
                break;
            case Movement.EaseInEaseOut:
                if (lerpValue < 0.5f)   // EaseIn in the first half of time...
                {
                    // Slow start: 0.25 becomes 0.125, and 0.5 would reach 0.5.
                    lerpValue = lerpValue * 2 * (lerpValue * 2) / 2;
                }
                else    // ...EaseOut in the second half of time
                {
                    // Mirror of the first half: 0.75 becomes 0.875, ending at 1.
                    lerpValue = (1 - (1 - lerpValue) * 2 * (1 - lerpValue) * 2) / 2 + 0.5f;
                }
                break;
            default:
                break;
        }

        cam.transform.position = Vector3.Lerp(startPos, finishPos, lerpValue);
        cam.transform.rotation = Quaternion.Lerp(startRot, finishRot, lerpValue);

        return false;
    }

    public override void FinishStep()
    {
        return;
    }
}
