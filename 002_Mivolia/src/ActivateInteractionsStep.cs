/*
 * Turns the scene's InteractionCamera on or off as a one-frame step: the camera is found in Start
 * and its active flag is set from activateInteractions in StartStep.
 */
using UnityEngine;

public class ActivateInteractionsStep : Step
{
    private InteractionCamera interactionCamera;
    public bool activateInteractions = false;

    // Use this for initialization
    void Start()
    {
        if (interactionCamera == null)
        {
            // StartStep dereferences this field, so an InteractionCamera must exist in the scene.
            interactionCamera = (InteractionCamera)FindObjectOfType(typeof(InteractionCamera));
        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void StartStep()
    {
        if (activateInteractions == true)
        {
            interactionCamera.active = true;
        }
        else
        {
            interactionCamera.active = false;
        }
    }

    public override bool UpdateStep()
    {
        return true;
    }

    public override void FinishStep()
    {
    }
}
