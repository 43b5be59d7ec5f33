// Stand-in for the engine's standard assets (mouse look, character motor, image effects): a plain
// replacement so the game's scripts run outside the engine.
using System;
using UnityEngine;

/// <summary>Turns its object by the "Mouse X" (yaw) and "Mouse Y" (pitch) axes while canLook is set.</summary>
public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY,
        MouseX,
        MouseY
    }

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;
    public float minimumY = -60f;
    public float maximumY = 60f;
    public bool canLook = true;
    private float rotationY;

    private void Update()
    {
        if (!canLook)
        {
            return;
        }
        float yaw = axes == RotationAxes.MouseY ? 0f : Input.GetAxis("Mouse X") * sensitivityX;
        if (axes != RotationAxes.MouseX)
        {
            rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
        }
        Vector3 euler = transform.localEulerAngles;
        float pitch = axes == RotationAxes.MouseX ? euler.x : -rotationY;
        transform.localEulerAngles = new Vector3(pitch, euler.y + yaw, 0f);
    }
}

/// <summary>Moves the player's CharacterController by the "Horizontal" and "Vertical" axes while it can control.</summary>
public class CharacterMotor : MonoBehaviour
{
    [Serializable]
    public class CharacterMotorMovement
    {
        public float maxForwardSpeed = 3f;
        public float maxSidewaysSpeed = 2f;
        public float maxBackwardsSpeed = 2f;
    }

    public bool canControl = true;
    public CharacterMotorMovement movement = new CharacterMotorMovement();
    public CharacterController controller;

    public void SetCanControl(bool controllable)
    {
        canControl = controllable;
    }

    private void Update()
    {
        CharacterController target = controller != null ? controller : GetComponentInParent<CharacterController>();
        if (!canControl || target == null)
        {
            return;
        }
        float forward = Input.GetAxis("Vertical");
        float sideways = Input.GetAxis("Horizontal");
        float forwardSpeed = forward >= 0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
        Vector3 local = new Vector3(sideways * movement.maxSidewaysSpeed, 0f, forward * forwardSpeed);
        target.Move(target.transform.TransformDirection(local) * Time.deltaTime);
    }
}

public class MotionBlur : MonoBehaviour
{
}

public class Blur : MonoBehaviour
{
    public float blurSize = 1f;
}
