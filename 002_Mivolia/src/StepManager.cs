/*
 * Runs a linked chain of Step components: Play starts the initial step, Update advances while
 * steps report done, and Stop ends the chain and releases the player. A static count across all
 * managers backs IsPlaying. While playing, player movement, head and interactions can be locked
 * and restored around the run.
 */
using UnityEngine;

public class StepManager : MonoBehaviour
{
    public Step initialStep;
    public Step currentStep;
    public bool playingSteps = false;
    public bool lockPlayerMovement = true;
    public bool lockPlayerHead = true;
    public bool disableInteractions = true;
    private Player player;
    private InteractionCamera interactionCamera;

    private static int playingStepManagerCount = 0;
    public static bool IsPlaying
    {
        get { return playingStepManagerCount > 0; }
    }

    void Awake( )
	{
	}

	void Init( )
    {
        if (player == null)
        {
            player = (Player)FindObjectOfType(typeof(Player));
        }

        if (interactionCamera == null)
        {
            interactionCamera = (InteractionCamera)FindObjectOfType(typeof(InteractionCamera));
        }

        // A manager set to playing in the Inspector starts itself here; the flag is cleared first
        // so Play counts it.
        if (playingSteps == true)
        {
            playingSteps = false;
            Play();
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Finished steps chain within one frame: a step that returns true at once lets the next
        // one start and update in the same loop. Stop nulls currentStep and clears playingSteps,
        // and the check order keeps currentStep from being read afterwards.
        while (playingSteps == true && currentStep.UpdateStep() == true)
        {
            if (currentStep.nextStep != null)
            {
                currentStep = currentStep.nextStep;
                currentStep.StartStep();
            }
            else
            {
                Stop();
            }
        }
    }

    public void Play()
    {
        // A Play while the chain runs restarts it without adding to the shared count, so one Stop
        // ends it.
        if (playingSteps == false)
        {
            playingStepManagerCount += 1;
        }
        playingSteps = true;

        if (lockPlayerMovement == true)
        {
            player.LockMovement(true);
        }

        if (lockPlayerHead == true)
        {
            player.LockHead(true);
        }

        if (disableInteractions == true)
        {
            interactionCamera.active = false;
        }

        currentStep = initialStep;
        currentStep.StartStep();
    }

    public void Stop()
    {
        currentStep = null;
        playingSteps = false;
        playingStepManagerCount -= 1;

        if (lockPlayerMovement == true)
        {
            player.LockMovement(false);
        }

        if (lockPlayerHead == true)
        {
            player.LockHead(false);
        }

        if (disableInteractions == true)
        {
            interactionCamera.active = true;
        }
    }

    public void NextStep()
    {
        // Moves the pointer without calling StartStep on the new step.
        currentStep = currentStep.nextStep;
    }
}
