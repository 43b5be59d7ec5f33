using UnityEngine;

/// <summary>
/// Moves the camera in one frame and ends the step at once.
/// </summary>
public class CameraCutStep : Step
{
    public Camera cam;
    public GameObject go; // the game object the camera shall cut to
    private Vector3 pos; // cut position
    private Quaternion rot; // cut rotation

    public override void StartStep()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }

        // With no target, pos and rot keep the last values, zero position and a default rotation
        // on first use.
        if (go != null)
        {
            pos = go.transform.position;
            rot = go.transform.rotation;
        }
    }

    public override bool UpdateStep()
    {
        cam.transform.position = pos;
        cam.transform.rotation = rot;

        return true;    // camera cutting is immediate, the step is over!
    }

    public override void FinishStep()
    {
        return;
    }
}
