/*
 * Runs a pot-reassembly puzzle as a four-state machine. While inactive it shows shard-collection
 * progress; StartPuzzle swaps to the puzzle camera and eases it from the player view to
 * puzzleView, after which the player rotates the pot and drags shards. PuzzleShard reports each
 * snap through PuzzleShardPlaced; once all are placed the pot turns to a fixed angle, finishEvent
 * plays and the camera eases back. PuzzleShardPickup reports collection through
 * PuzzleShardCollected.
 */
using UnityEngine;

// this is a quick & dirty puzzle class for the pot
public class PotPuzzle : MonoBehaviour
{
    public bool IsActive
    {
        // True only after the entry transition has finished, not while moving in or out.
        get { return state == State.Active; }
    }

    private enum State
    {
        Inactive,
        Active,
        TransitioningOn,
        TransitioningOff
    }

    private Player player;
    private State state;

    public GameObject pot; // 3d model
    private Camera playerCam;
    public Camera puzzleCam;
    public Transform puzzleView;
    /// <summary>
    /// Seconds into the camera transition; counts up on entry and back down to zero on exit, so
    /// both directions share the same lerp.
    /// </summary>
    private float curTransitionTime;
    public float totalTransitionTime = 1.0f;
    public float sensitivity = 5.0f;
    public Transform center;
    public float maxShardDistance = 1.0f;
    public KeyCode grabKey = KeyCode.Mouse0;
    public KeyCode rotateKey = KeyCode.Space;
    private PuzzleShard curPuzzleShard;

    /// <summary>
    /// Fixed count that both collection and placement compare against.
    /// </summary>
    private int totalPieces = 6;
    public int collectedPieces;
    public int piecesPlaced;
    private bool puzzleCompleted;

    public GUIPrompt shardPrompt;
    public GUIPrompt instructionsPrompt;
    public NPC startNPC;
    public StepManager finishEvent;
    public HideHintTrigger hideBibulusHintTrigger;

	// Use this for initialization
	void Start()
    {
        player = (Player)FindObjectOfType(typeof(Player));
        if (!center)
        {
            center = transform.FindChild("Center");
        }

        playerCam = Camera.main;
        puzzleCam.gameObject.SetActive(false);

        // The progress prompt is shown from the start; StartPuzzle hides it.
        shardPrompt.isDisplaying = true;
        state = State.Inactive;
	}

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.Inactive:
                if (puzzleCompleted == false)
                {
                    if (collectedPieces < totalPieces)
                    {
                        // With 3 of 6 collected the label reads 3 / 6 Vase Shards Collected.
                        shardPrompt.labels[0].text = collectedPieces + " / " + totalPieces + " Vase Shards Collected";
                    }
                    else
                    {
                        shardPrompt.labels[0].text = "Return to Bibulus";
                    }
                }
                else
                {
                    shardPrompt.isDisplaying = false;
                }

                return;
            case State.TransitioningOn:
                curTransitionTime += Time.deltaTime;

                if (curTransitionTime >= totalTransitionTime)
                {
                    // Clamped so the lerp below yields exactly 1 and the exit transition can count
                    // down from the full time.
                    curTransitionTime = totalTransitionTime;
                    puzzleCam.transform.position = puzzleView.transform.position;
                    puzzleCam.transform.rotation = puzzleView.transform.rotation;
                    Screen.lockCursor = false;
                    state = State.Active;
                }

                // Interpolates from the current player camera pose toward puzzleView; a lerp value
                // of 0.5 puts the puzzle camera halfway.
                float lerpValue = curTransitionTime / totalTransitionTime;
                puzzleCam.transform.position = Vector3.Lerp(playerCam.transform.position, puzzleView.transform.position, lerpValue);
                puzzleCam.transform.rotation = Quaternion.Lerp(playerCam.transform.rotation, puzzleView.transform.rotation, lerpValue);

                return;
            case State.TransitioningOff:
                curTransitionTime -= Time.deltaTime;

                // Counting down reverses the entry lerp; at zero the player camera returns and the
                // puzzle camera is parked on its pose for the next entry.
                if( curTransitionTime <= 0.0f )
                {
                    playerCam.gameObject.SetActive(true);
                    puzzleCam.gameObject.SetActive(false);
                    curTransitionTime = 0.0f;
                    puzzleCam.transform.position = playerCam.transform.position;
                    puzzleCam.transform.rotation = playerCam.transform.rotation;
                    state = State.Inactive;
                }

                lerpValue = curTransitionTime / totalTransitionTime;
                puzzleCam.transform.position = Vector3.Lerp(playerCam.transform.position, puzzleView.transform.position, lerpValue);
                puzzleCam.transform.rotation = Quaternion.Lerp(playerCam.transform.rotation, puzzleView.transform.rotation, lerpValue);

                return;
            case State.Active:
                if (puzzleCompleted == true)
                {
                    // Lerping by deltaTime each frame closes a share of the remaining angle, so
                    // the pot approaches 315 degrees without landing on it; the check below
                    // accepts a two-degree window instead.
                    pot.transform.localRotation = Quaternion.Lerp(pot.transform.localRotation, Quaternion.Euler(0.0f, 315.0f, 0.0f), Time.deltaTime);

                    if (pot.transform.localRotation.eulerAngles.y >= 314.0f && pot.transform.localRotation.eulerAngles.y <= 316.0f)
                    {
                        if (finishEvent != null)
                        {
                            // Fired once, since the state leaves Active in the same branch.
                            finishEvent.Play();
                        }

                        instructionsPrompt.isDisplaying = false;
                        shardPrompt.isDisplaying = false;
                        state = State.TransitioningOff;
                    }

                    return;
                }

                if (Input.GetKey(rotateKey) == true)
                {
                    // Horizontal mouse movement scaled by sensitivity spins the pot about its Y
                    // axis; a held shard is dropped.
                    float mouseDelta = Input.GetAxis("Mouse X") * sensitivity;
                    pot.transform.Rotate(0.0f, -mouseDelta, 0.0f);
                    curPuzzleShard = null;
                }
                else if (Input.GetKey(grabKey) == true)
                {
                    if (curPuzzleShard != null)
                    {
                        // A shard that snapped while held is released.
                        if (curPuzzleShard.canMove == false)
                        {
                            curPuzzleShard = null;
                            return;
                        }

                        // Mouse axes move the shard in the camera's screen plane, divided by 25.
                        curPuzzleShard.transform.position += puzzleCam.transform.right * Input.GetAxis("Mouse X") / 25.0f;
                        curPuzzleShard.transform.position += puzzleCam.transform.up * Input.GetAxis("Mouse Y") / 25.0f;

                        Vector3 centerDiff = curPuzzleShard.center.position - center.position;

                        // If the shard's center is farther than maxShardDistance from the puzzle
                        // center, it is pulled back onto that sphere while keeping the transform's
                        // offset from its own center; with a limit of 1 and a distance of 1.5, the
                        // center ends 1 unit out along the same direction.
                        if (centerDiff.sqrMagnitude > maxShardDistance * maxShardDistance)
                        {
                            Vector3 dist = curPuzzleShard.transform.position - curPuzzleShard.center.position;
                            curPuzzleShard.transform.position = center.position + centerDiff.normalized * maxShardDistance + dist;
                        }
                    }
                }

                // Picking runs after the drag branch, so a shard grabbed this frame starts moving
                // on the next one; the ray reaches 5 units from the mouse position.
                if (Input.GetKeyDown(grabKey) == true)
                {
                    RaycastHit hit;
                    Ray ray = puzzleCam.ScreenPointToRay(Input.mousePosition);

                    if (Physics.Raycast(ray, out hit, 5.0f) == true)
                    {
                        PuzzleShard puzzleShard = hit.transform.GetComponent<PuzzleShard>();

                        if (puzzleShard != null && puzzleShard.canMove == true)
                        {
                            curPuzzleShard = puzzleShard;
                        }
                    }
                }

                if( Input.GetKeyUp(grabKey) == true )
                {
                    curPuzzleShard = null;
                }

                break;
            default:
                return;
        }
	}

    public void PuzzleShardPlaced()
    {
        piecesPlaced += 1;
        // Completion comes at six placements; relocking the cursor ends free pointing before the
        // pot turns into place.
        if (piecesPlaced >= totalPieces)
        {
            puzzleCompleted = true;
            Screen.lockCursor = true;
            instructionsPrompt.isDisplaying = false;
        }
    }

    public void PuzzleShardCollected()
    {
        collectedPieces += 1;

        // Equality makes the NPC and hint changes run once, when the count reaches exactly six.
        if (collectedPieces == totalPieces)
        {
            startNPC.canInteract = true;
            startNPC.eventIndex = 1;
            Hint.Instance.trackerManager.TrackTarget(startNPC.transform.FindChild("ObjectiveTarget"));
            hideBibulusHintTrigger.gameObject.SetActive(true);
        }
    }

    public void StartPuzzle()
    {
        pot.SetActive(true);
        playerCam.gameObject.SetActive(false);
        puzzleCam.gameObject.SetActive(true);

        // The puzzle camera starts on the player camera pose so the entry transition begins
        // without a jump.
        curTransitionTime = 0.0f;
        puzzleCam.transform.position = playerCam.transform.position;
        puzzleCam.transform.rotation = playerCam.transform.rotation;

        player.LockHead(true);
        player.LockMovement(true);

        instructionsPrompt.isDisplaying = true;
        shardPrompt.isDisplaying = false;
        state = State.TransitioningOn;
    }
}
