using UnityEngine;

/*
 * CookingStep(False) is for exiting the cooking mini game. Do not replace with
 * CameraMove, those functions are built in to the mini game for a reason
 */

public class CookingStep : Step
{
    public Camera playerCamera;
    public cookCam cookCamera; // cookCam because it's spelled wrong

    private Vector3 startPos;
    private Quaternion startRot;
    private Vector3 finishPos;
    private Quaternion finishRot;

    private float curTime;  // running time
    /// <summary>
    /// Private, so the inspector cannot change the one second.
    /// </summary>
    private float totalTime = 1.0f; // bypasses usual inspector issues

    /// <summary>
    /// True flies from the player camera into the cook camera; false flies back out.
    /// </summary>
    public bool startCooking = true;   // When we're transitioning into cooking we don't want to on step start

	// Use this for initialization
	void Start ()
    {
        if (playerCamera == null)
        {
            playerCamera = Camera.main;
        }

        if (cookCamera != null)
        {
            // The cook camera stays off until a cooking step starts.
            cookCamera.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}

    public override void StartStep()
    {
        curTime = 0.0f;

        if (startCooking)
        {
            Player player = FindObjectOfType<Player>();
            player.LockMovement(true);
            
            startPos = playerCamera.transform.position;
            startRot = playerCamera.transform.rotation;
                
            finishPos = cookCamera.transform.position;
            finishRot = cookCamera.transform.rotation;
            
            // The cook camera is moved onto the player view before the switch so the cut is
            // invisible.
            cookCamera.transform.position = startPos;
            cookCamera.transform.rotation = startRot;
            
            playerCamera.gameObject.SetActive(false);
            cookCamera.gameObject.SetActive(true);
            Screen.lockCursor = false;
        }
        else 
        {
            Player player = FindObjectOfType<Player>();
            // The exit starts from the cook camera's current pose, and the player camera is still
            // off here.
            startPos = cookCamera.transform.position;
            startRot = cookCamera.transform.rotation;
            
            finishPos = playerCamera.transform.position;
            finishRot = playerCamera.transform.rotation;
            
            // The player may move again if the entry locked it; at the counter it is hidden and free.
            if (player != null) player.LockMovement(false);
            // Locking comes before the flight, while the entry path unlocks at both start and end.
            Screen.lockCursor = true;
        }
    }

    // Update is called once per frame
    public override bool UpdateStep()
    {
        curTime += Time.deltaTime;

        if (curTime >= totalTime)
        {
            // Snapping to the finish pose keeps the last frame exact.
            curTime = totalTime;
            cookCamera.transform.position = finishPos;
            cookCamera.transform.rotation = finishRot;

            if (startCooking == true)
            {
                Screen.lockCursor = false;
            }
            else
            {
                playerCamera.gameObject.SetActive(true);
                cookCamera.gameObject.SetActive(false);
                // The cook camera is put back at the pose it held when the exit started, which is
                // the cooking view for the next entry.
                cookCamera.transform.position = startPos;
                cookCamera.transform.rotation = startRot;
            }
            return true;
        }

        float lerpValue = curTime / totalTime;
      
        // Always eases in and out: 0.25 becomes 0.125, 0.75 becomes 0.875.
        if (lerpValue < 0.5f)   // EaseIn in the first half of time...
        {
            lerpValue = lerpValue * 2 * (lerpValue * 2) / 2;
        }
        else    // ...EaseOut in the second half of time
        {
            lerpValue = (1 - (1 - lerpValue) * 2 * (1 - lerpValue) * 2) / 2 + 0.5f;
        }

        cookCamera.transform.position = Vector3.Lerp(startPos, finishPos, lerpValue);
        cookCamera.transform.rotation = Quaternion.Lerp(startRot, finishRot, lerpValue);

        return false;
    }

    public override void FinishStep()
    {
    }
}
