using UnityEngine;

// Attention! Camera rotation from Start to Target can only stretch up to a maximum of 360° in total between
// start and target or their lerp rotations will probably mess up completely!

public class PlayerLookAtStep : Step
{
    public enum Movement
    {
        Linear,
        EaseIn,    // quadratic lerp, preferably with a niiice curve
        EaseOut,   // quadratic lerp, also preferably with a niiice curve
        EaseInEaseOut  // combination of the two previous Movements, niicer
    }

    private Player player;
    private Camera cam;
    public Transform turnToTarget; // target the camera shall turn to
    public bool matchTargetRotation;
    private Quaternion initialRot;
    private Quaternion targetRot;
    private float curTime;  // running time
    public float totalTime = 1.0f;  // total time the camera movement should take
    public Movement movement = Movement.EaseInEaseOut;
    public bool waitUntilFinished = true;
    private bool active = false;

    // Use this for initialization
    void Start()
    {
        if (player == null)
        {
            player = (Player)FindObjectOfType(typeof(Player));
        }

        if (cam == null)
        {
            cam = Camera.main;
        }

        active = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (active == true)
        {
            if (LookAtTarget() == true)
            {
                active = false;
            }
        }
    }

    public override void StartStep()
    {
        curTime = 0.0f;
        // The start combines the camera's pitch with the player's yaw, matching how the two are
        // split in LookAtTarget.
        initialRot = Quaternion.Euler(cam.transform.rotation.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0.0f); // get initial rotation of camera
        // A child named LookAt replaces the target and stays as the target for later runs.
        Transform lookAtTransform = turnToTarget.transform.FindChild("LookAt");

        if (lookAtTransform != null)
        {
            turnToTarget = lookAtTransform;
        }

        if (matchTargetRotation == true)
        {
            targetRot = turnToTarget.rotation;
        }
        else
        {
            targetRot = Quaternion.LookRotation(turnToTarget.position - cam.transform.position); // get target rotation of camera
        }
    }

    public override bool UpdateStep()
    {
        // With waiting off the turn continues in this component's Update while the chain moves on.
        if (waitUntilFinished == true)
        {
            return LookAtTarget();
        }
        else
        {
            active = true;
            return true;
        }
    }

    public override void FinishStep()
    {
        return;
    }

    private bool LookAtTarget()
    {
        curTime += Time.deltaTime;

        // the following happens, when the event is over
        if (curTime >= totalTime)
        {
            // Yaw goes on the player body and pitch on the camera, keeping the body upright.
            player.transform.rotation = Quaternion.Euler(0.0f, targetRot.eulerAngles.y, 0.0f);
            cam.transform.rotation = Quaternion.Euler(targetRot.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0.0f);

            return true;
        }

        float lerpValue = curTime / totalTime;

        switch (movement)
        {
            case Movement.Linear:
                break;
            case Movement.EaseIn:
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

        // The blended rotation is split again each frame, so roll is always dropped.
        Quaternion lerpRot = Quaternion.Lerp(initialRot, targetRot, lerpValue);
        player.transform.rotation = Quaternion.Euler(0.0f, lerpRot.eulerAngles.y, 0.0f);
        cam.transform.rotation = Quaternion.Euler(lerpRot.eulerAngles.x, player.transform.rotation.eulerAngles.y, 0.0f);

        return false;
    }
}
