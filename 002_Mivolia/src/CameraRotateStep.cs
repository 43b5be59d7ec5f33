using UnityEngine;

// Attention! Camera rotation from Start to Target can only stretch up to a maximum of 360° in total between
// start and target or their lerp rotations will probably mess up completely!

public class CameraRotateStep : Step
{
    public enum Movement
    {
        Linear,
        EaseIn,    // quadratic lerp, preferably with a niiice curve
        EaseOut,   // quadratic lerp, also preferably with a niiice curve
        EaseInEaseOut  // combination of the two previous Movements, niicer
    }

    public Camera cam;
    public Transform turnToTarget; // target the camera shall turn to
    public bool matchTargetRotation;
    private Quaternion initialRot;
    private Quaternion targetRot;
    private float curTime;  // running time
    public float totalTime = 1.0f;  // total time the camera movement should take
    public Movement movement;

    // Use this for initialization
    void Start()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
    }

    public override void StartStep()
    {
        curTime = 0.0f;
        initialRot = cam.transform.rotation; // get initial rotation of camera

        if (matchTargetRotation == true)
        {
            targetRot = turnToTarget.rotation;
        }
        else
        {
            // Faces the target's position; a target at the camera's own spot gives a zero vector
            // and no valid look direction.
            targetRot = Quaternion.LookRotation(turnToTarget.position - cam.transform.position); // get target rotation of camera
        }
    }

    public override bool UpdateStep()
    {
        curTime += Time.deltaTime;

        // the following happens, when the event is over
        if (curTime >= totalTime)
        {
            cam.transform.rotation = targetRot;

            return true;
        }

        float lerpValue = curTime / totalTime;

        switch (movement)
        {
            case Movement.Linear:
                break;
            case Movement.EaseIn:
                // Same curves as CameraMoveStep: 0.25 becomes 0.4375 here, 0.0625 for EaseOut.
                lerpValue = 1 - (1 - lerpValue) * (1 - lerpValue);  // formular for Quadratic Ease In [y = 1 - (1 - x) * (1 - x)]
                break;
            case Movement.EaseOut:
                lerpValue *= lerpValue; // Formular for Quadratic Ease Out [y = x * x]
                break;
            case Movement.EaseInEaseOut:
                if (lerpValue < 0.5f)   // EaseIn in the first half of time...
                {
                    lerpValue = lerpValue * 2 * (lerpValue * 2) / 2;
                }
                else    // ...EaseOut in the second half of time
                {
                    lerpValue = (1 - (1 - lerpValue) * 2 * (1 - lerpValue) * 2) / 2 + 0.5f;
                }
                break;
            default:
                break;
        }

        // Quaternion.Lerp takes the shorter arc, so the turn may not follow the direction the
        // angles suggest.
        cam.transform.rotation = Quaternion.Lerp(initialRot, targetRot, lerpValue);

        return false;
    }

    public override void FinishStep()
    {
        return;
    }
}
