/*
 * Plays a clip through a given AudioSource via the AudioPlayer and ends at once, while a pause
 * handler subscribed in StartStep pauses the source on pause and plays it again on resume.
 */
using UnityEngine;

public class PlaySoundStep : Step
{
    public AudioPlayer audioPlayer;
    public AudioClip audioClip;
    public AudioSource audioSource;
    public float volume = 1.0f;
    public bool useDefaultVolume = true;

    // Use this for initialization
    void Start()
    {
        if (audioPlayer == null)
        {
            audioPlayer = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
        }
    }

    public override void StartStep()
    {
        // Subscribes once however often the step starts; the handler removes itself on a pause
        // when the source has stopped.
        PauseMenu.Instance.Paused -= OnPause;
        PauseMenu.Instance.Paused += OnPause;

        if (useDefaultVolume == true)
        {
            audioPlayer.Play(audioClip, audioSource);
        }
        else
        {
            // The custom volume is written to the source before playing; with useDefaultVolume the
            // source keeps whatever volume it already has.
            audioSource.volume = volume;
            audioPlayer.Play(audioClip, audioSource);
        }
    }

    public override bool UpdateStep()
    {
        return true;
    }

    public override void FinishStep()
    {
    }

    /// <summary>
    /// The pause flag selects the branch: true pauses a playing source, false calls Play on any
    /// existing source.
    /// </summary>
    public void OnPause(bool pause)
    {
        if (pause == true)
        {
            if (audioSource != null && audioSource.isPlaying == true)
            {
                audioSource.Pause();
            }
            else
            {
                PauseMenu.Instance.Paused -= OnPause;
            }
        }
        else
        {
            if (audioSource != null)
            {
                audioSource.Play();
            }
        }
    }
}
