/*
 * Sets every listed GameObject active or inactive, per activate, when the step starts, and reports
 * done at once so StepManager advances within the same frame.
 */
using UnityEngine;

public class ActivateGameObjectStep : Step
{
    public GameObject[] gameObjects;
    public bool activate = true;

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
        foreach (GameObject gameObject in gameObjects)
        {
            gameObject.SetActive(activate);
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
