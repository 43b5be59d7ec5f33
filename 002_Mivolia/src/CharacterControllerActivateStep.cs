using UnityEngine;

public class CharacterControllerActivateStep : Step
{
    public CharacterController characterController;
    public bool enable;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void StartStep()
    {
        characterController.enabled = enable;
    }

    public override bool UpdateStep()
    {
        return true;
    }

    public override void FinishStep()
    {
    }
}
