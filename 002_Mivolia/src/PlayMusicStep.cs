/*
 * Hands a clip and transition time to an AudioPlayer when the step starts and finishes
 * immediately, so the chain moves on without waiting for the music.
 */
using UnityEngine;

public class PlayMusicStep : Step
{
    public AudioPlayer audioPlayer;
    public AudioClip audioClip;
    public float transitionTime = 1.0f;

    // Use this for initialization
    void Start()
    {
        if (audioPlayer == null)
        {
            // Used only when none is assigned in the Inspector.
            audioPlayer = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void StartStep()
    {
        audioPlayer.Play(audioClip, transitionTime);
    }

    public override bool UpdateStep()
    {
        return true;
    }

    public override void FinishStep()
    {
    }
}
