using UnityEngine;

public class AudioSourceActivateStep : Step
{
    public AudioSource audioSource;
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
		audioSource.enabled = enable;
    }

    public override bool UpdateStep()
    {
        return true;
    }

    public override void FinishStep()
    {
    }
}
