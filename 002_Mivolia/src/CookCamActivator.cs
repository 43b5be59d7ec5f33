using UnityEngine;

public class CookCamActivator : MonoBehaviour
{
    public static CookCamActivator Instance; 
    public GameObject fps;
    public GameObject puzzleCam;
    public bool showPCam = false;
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Fire1 inside the trigger sets fps to the player's object, so switchCam can hide it and later
    /// reactivate it, and opens the puzzle camera.
    /// </summary>
    public void OnTriggerStay(Collider col)
    {
        if (col.tag != "Player") return;
        if (Input.GetButtonDown("Fire1"))
        {
            fps = col.gameObject;
            if (!showPCam)
            { 
                switchCam(true);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && showPCam)
        {
            switchCam(false);
        }
    }

    /// <summary>
    /// Shows one camera rig and hides the other; the cursor is unlocked while the puzzle camera is
    /// active.
    /// </summary>
    public void switchCam(bool b)
    {
        showPCam = b;
        puzzleCam.SetActive(b);
        fps.SetActive(!b);
        Screen.lockCursor = !b;
    }
}
