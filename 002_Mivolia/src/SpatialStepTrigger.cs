/*
 * Plays a StepManager when a chosen object, by default the Player-tagged one, enters, stays in or
 * leaves this trigger, optionally only while a specific item is current on the InteractionCamera.
 * Enter and exit fire only when their flags are set; staying can fire by a timer or a key. Each
 * firing can deactivate this GameObject, which stops further triggers.
 */
using UnityEngine;

// trigger an event when the player collides with this object
public class SpatialStepTrigger : MonoBehaviour
{
    public StepManager triggeredStepManager;
    public GameObject triggerGO;
    public Item item;
    private InteractionCamera interact;
    public bool onEnter = false;
    public bool onExit = false;
    public KeyCode triggerKey = KeyCode.None;
    private float curStayTime = 0.0f;
    public float totalStayTime = 0.0f;
    public bool deactivateOnTrigger = true;

    // Use this for initialization
    void Start()
    {
        if (triggerGO == null)
        {
            triggerGO = GameObject.FindGameObjectWithTag("Player");
        }

        if (interact == null)
        {
            interact = (InteractionCamera)FindObjectOfType(typeof(InteractionCamera));
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == triggerGO && onEnter == true)
        {
            if (item == null || item == interact.curItem)
            {
                PlayStepManager();
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject == triggerGO)
        {
            if (item == null || item == interact.curItem)
            {
                // A totalStayTime of zero turns the timer off; with 2 it fires after about two
                // seconds of continuous stay, then restarts from zero.
                if (totalStayTime > 0.0f)
                {
                    curStayTime += Time.deltaTime;

                    if (curStayTime >= totalStayTime)
                    {
                        curStayTime = 0.0f;
                        PlayStepManager();
                    }
                }

                // KeyCode.None needs no key press, so this test passes on every stay callback
                // while the other conditions hold.
                if (triggerKey == KeyCode.None || Input.GetKeyDown(triggerKey) == true)
                {
                    PlayStepManager();
                }
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        // Reset for any collider leaving, before the triggerGO check.
        curStayTime = 0.0f;

        if (col.gameObject == triggerGO && onExit == true)
        {
            if (item == null || item == interact.curItem)
            {
                PlayStepManager();
            }
        }
    }

    void PlayStepManager()
    {
        triggeredStepManager.Play();

        if (deactivateOnTrigger == true)
        {
            gameObject.SetActive(false);
        }
    }
}
