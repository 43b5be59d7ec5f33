// Stand-in for the engine's audio: a plain replacement so the game's scripts run outside the engine.
// Nothing is heard; sources keep their play state and time, and every clip started is recorded in
// AudioSource.played for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip started by any source, in order, for the host to check what was heard.</summary>
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        private bool playing;
        private bool paused;

        /// <summary>Seconds into the clip; runs on with the frames while playing.</summary>
        public float time;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null && !playing)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            playing = false;
        }

        /// <summary>Starts the clip from the beginning, or carries on a paused one.</summary>
        public void Play()
        {
            if (paused && playing)
            {
                paused = false;
                return;
            }
            paused = false;
            time = 0f;
            playing = clip != null;
            if (clip != null)
            {
                played.Add(clip);
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0f;
        }

        public void Pause()
        {
            paused = true;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        /// <summary>
        /// Only records the clip and ignores the volume scale; Unity plays it over whatever the
        /// source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
            {
                played.Add(oneShot);
            }
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Time.unscaledDeltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    time %= clip.length;
                }
                else
                {
                    playing = false;
                    time = 0f;
                }
            }
        }
    }

    public enum AudioReverbPreset
    {
        Off,
        Generic,
        PaddedCell,
        Room,
        Bathroom,
        Livingroom,
        Stoneroom,
        Auditorium,
        Concerthall,
        Cave,
        Arena,
        Hangar,
        CarpetedHallway,
        Hallway,
        StoneCorridor,
        Alley,
        Forest,
        City,
        Mountains,
        Quarry,
        Plain,
        ParkingLot,
        SewerPipe,
        Underwater,
        Drugged,
        Dizzy,
        Psychotic,
        User
    }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset = AudioReverbPreset.User;
        public float dryLevel;
        public float room;
        public float roomHF;
        public float roomLF;
        public float decayTime = 1f;
        public float decayHFRatio = 0.5f;
        public float reflectionsLevel = -10000f;
        public float reflectionsDelay;
        public float reverbLevel;
        public float reverbDelay = 0.04f;
        public float hfReference = 5000f;
        public float lFReference = 250f;
        public float diffusion = 100f;
        public float density = 100f;
    }
}
