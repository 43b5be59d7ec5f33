using UnityEngine;

/// <summary>
/// One link of a step chain; StepManager calls StartStep when it reaches the step, then UpdateStep
/// each frame until it returns true.
/// </summary>
public abstract class Step : MonoBehaviour
{
    public Step nextStep;

	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	}

    public abstract void StartStep();
    // return true if the step has finished
    // return false if the step is ongoing
    public abstract bool UpdateStep();
    /// <summary>
    /// StepManager never calls FinishStep; clean-up placed here will not run.
    /// </summary>
    public abstract void FinishStep();
}
