/*
 * Exercises the audio pieces against the engine's record of played clips. It covers AudioPlayer
 * fades, switches, pauses and one-shots, the steps that play music and sounds or change sources
 * and reverb, the triggers that fade looping layers, and footsteps by surface. Each test builds on
 * the Scene field, whose constructor clears the engine, so AudioSource.played starts empty. Layer
 * makes the looping sources the triggers work on.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
    private readonly Scene scene = new Scene();

    private static AudioClip Clip(string name)
    {
        // 441000 samples at 44100 Hz on one channel make a ten-second clip, longer than any test
        // runs it.
        return AudioClip.Create(name, 441000, 1, 44100, false);
    }

    private AudioSource Layer(string name, float volume, Transform parent = null)
    {
        AudioSource source = scene.Add<AudioSource>(name, parent);
        source.clip = Clip(name);
        source.loop = true;
        source.volume = volume;
        // Each layer loops and carries a Music component; playOnAwake is left at its default.
        source.gameObject.AddComponent<Music>();
        return source;
    }

    [Fact]
    public void AudioPlayerFadesInFromSilenceThenCrossFades()
    {
        // Half way through a fade LinearFade gives a half, EaseInFade one less a quarter.
        for (int fade = 1; fade < 3; fade++)
        {
            // A fresh Scene each pass clears the engine, so the played count below is two per fade
            // kind rather than adding up. This local hides the field.
            Scene scene = new Scene();
            AudioPlayer music = scene.Add<AudioPlayer>("Music");
            // Cast from the loop counter, so 1 is the fade checked against 0.5 at half way and 2
            // the one checked against 0.75.
            music.transitionFade = (AudioPlayer.AudioPlayerTransitionFade)fade;
            scene.Start();
            AudioSource source = music.audio;
            float half = fade == 1 ? 0.5f : 0.75f;
            music.Play(Clip("Town"));
            // Half a second in is expected to be half way through the fade in from silence.
            scene.Run(0.5f);
            Assert.Equal(half, source.volume, 2);
            scene.Run(0.6f);
            // Switching clips first fades Town out, so half a second later the volume is back at
            // the same half-way value, now on the way down.
            music.Play(Clip("Forest"));
            scene.Run(0.5f);
            Assert.Equal(half, source.volume, 2);
            scene.Run(0.6f);
            // By 1.1 s after the switch, the old clip has faded out and Forest is early in its
            // fade in, so the volume is low.
            Assert.True(source.volume < 0.25f);
            scene.Run(1f);
            Assert.Equal(1f, source.volume);
            Assert.Equal(2, AudioSource.played.Count);
        }
    }

    [Fact]
    public void AudioPlayerSwitchesPausesStopsAndPlaysOneShots()
    {
        AudioPlayer music = scene.Add<AudioPlayer>("Music");
        scene.Start();
        AudioSource source = music.audio;
        AudioClip town = Clip("Town"), forest = Clip("Forest");
        // A fade time of 0 makes each Play immediate, so switching to Forest leaves the volume at
        // 1 with no dip.
        music.Play(town, 0f);
        scene.Run(0.5f);
        music.Play(forest, 0f);
        Assert.Equal(1f, source.volume);
        scene.Run(0.5f);
        music.Pause();
        scene.Run(0.5f);
        Assert.False(source.isPlaying);
        music.Resume();
        Assert.True(source.isPlaying);
        // The paused half second does not advance playback: time resumes at the 0.5 s played
        // before Pause.
        Assert.Equal(0.5f, source.time, 2);
        music.Stop();
        Assert.False(source.isPlaying);
        music.PlayOneShot(town);
        music.PlayOneShot(town, scene.Add<AudioSource>("Radio"));
        // The list records every start in order: the two Plays, then a one-shot on the music
        // source and one on Radio.
        Assert.Equal(new[] { town, forest, town, town }, AudioSource.played);
        // A stop while fading out to the next clip starts no clip.
        music.Play(town, 1f);
        music.Play(forest, 1f);
        music.Stop();
        // 1.2 s covers the fade out that Forest would have followed.
        scene.Run(1.2f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void PlayMusicStepFadesInAsTheChainGoesOn()
    {
        scene.Player();
        AudioPlayer music = scene.Add<AudioPlayer>("Music");
        music.transitionFade = AudioPlayer.AudioPlayerTransitionFade.LinearFade;
        GameObject chain = scene.Add("Chain");
        PlayMusicStep step = chain.AddComponent<PlayMusicStep>();
        step.audioClip = Clip("Town");
        step.transitionTime = 2f;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        Engine.Frame(Scene.FrameTime);
        // The step hands the clip over and the chain ends after one frame, while the two-second
        // fade goes on without it.
        Assert.False(manager.playingSteps);
        scene.Run(1f);
        // About one second into the two-second linear fade, the volume is near 0.5.
        Assert.Equal(0.5f, music.audio.volume, 1);
        Assert.Equal(new[] { step.audioClip }, AudioSource.played);
    }

    [Fact]
    public void PlaySoundStepPausesWithThePauseMenu()
    {
        scene.Player();
        scene.Add<PauseMenu>("Pause Menu");
        scene.Add<AudioPlayer>("Music");
        AudioSource radio = scene.Add<AudioSource>("Radio");
        GameObject chain = scene.Add("Chain");
        PlaySoundStep sound = chain.AddComponent<PlaySoundStep>();
        sound.audioClip = Clip("Bell");
        sound.audioSource = radio;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(0.5f);
        Assert.True(radio.isPlaying);
        // Escape pauses the radio through the pause menu and the second press resumes it. played
        // keeps one entry, so resuming is not counted as a new start.
        scene.Press(KeyCode.Escape);
        scene.Run(0.5f);
        Assert.False(radio.isPlaying);
        scene.Press(KeyCode.Escape);
        Assert.True(radio.isPlaying);
        Assert.Equal(new[] { sound.audioClip }, AudioSource.played);
    }

    [Fact]
    public void AudioSourceActivateStepSwitchesASourceOff()
    {
        scene.Player();
        AudioSource radio = Layer("Radio", 1f);
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<AudioSourceActivateStep>().audioSource = radio;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        Engine.Frame(Scene.FrameTime);
        // The step runs on the chain's first frame, after which the radio is expected to be
        // silent.
        Assert.False(radio.isPlaying);
    }

    [Fact]
    public void ReverbStepWritesTheFilter()
    {
        scene.Player();
        AudioReverbFilter filter = scene.Add<AudioReverbFilter>("Cave Echo");
        GameObject chain = scene.Add("Chain");
        ReverbStep reverb = chain.AddComponent<ReverbStep>();
        reverb.reverb = filter;
        reverb.reverbPreset = AudioReverbPreset.Cave;
        reverb.reverbLevel = 200f;
        reverb.lfReference = 300f;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(AudioReverbPreset.Cave, filter.reverbPreset);
        // Both the preset and the two custom levels are expected to be on the filter after the
        // step.
        Assert.Equal(new[] { 200f, 300f }, new[] { filter.reverbLevel, filter.lFReference });
    }

    [Fact]
    public void MusicTriggerFadesToValuesTimesMaxVolume()
    {
        scene.Player();
        AudioSource drums = Layer("Drums", 0f), strings = Layer("Strings", 1f);
        // The trigger box sits on the player's start, so the player is inside from the first frame
        // and the delay starts at once.
        MusicTrigger trigger = scene.Box<MusicTrigger>(Vector3.zero, 1f, true);
        trigger.increaseVolume = new[] { drums };
        trigger.increaseVolumeValues = new[] { 0.8f };
        trigger.decreaseVolume = new[] { strings };
        trigger.decreaseVolumeValues = new[] { 0.2f };
        trigger.fadeTime = 1f;
        trigger.delay = 0.5f;
        trigger.maxVolume = 0.5f;
        scene.Start();
        // 0.45 s is still inside the 0.5 s delay.
        scene.Run(0.45f);
        Assert.Equal(0f, drums.volume);
        scene.Run(1.1f);
        // Each target is its value times maxVolume: 0.8 × 0.5 = 0.4 for the drums and 0.2 × 0.5 =
        // 0.1 for the strings. Both are reached by 1.55 s, past the delay plus the fade.
        Assert.Equal(0.4f, drums.volume);
        Assert.Equal(0.1f, strings.volume);
    }

    [Fact]
    public void MusicManagerScalesLayersAndHandsOnItsVolume()
    {
        PlayerRig rig = scene.Player();
        MusicManager manager = scene.Add<MusicManager>("Music Manager");
        manager.volume = 0.5f;
        AudioSource choir = Layer("Choir", 0.8f, manager.transform);
        MusicTrigger trigger = scene.Box<MusicTrigger>(new Vector3(0f, 0f, 10f), 1f, true);
        trigger.increaseVolume = new[] { choir };
        trigger.increaseVolumeValues = new[] { 1f };
        trigger.fadeTime = 1f;
        scene.Start();
        // A layer under the manager starts scaled by its volume: 0.8 × 0.5 = 0.4.
        Assert.Equal(0.4f, choir.volume, 3);
        manager.volume = 2f;
        Engine.Frame(Scene.FrameTime);
        // After the manager volume goes to 2, the player is moved into the trigger at z 10, and
        // the choir is expected to end at exactly 1.
        rig.player.transform.position = trigger.transform.position;
        scene.Run(1.2f);
        Assert.Equal(1f, choir.volume);
    }

    [Fact]
    public void LayerTriggerFadesSquaredOnceWhenDeactivating()
    {
        PlayerRig rig = scene.Player();
        AudioSource day = Layer("Day", 1f), night = Layer("Night", 0f);
        LayerTrigger dusk = scene.Box<LayerTrigger>(new Vector3(0f, 0f, 10f), 1f, true);
        dusk.layerIn = new[] { night };
        dusk.layerInVolume = new[] { 0.8f };
        dusk.layerOut = new[] { day };
        dusk.layerOutVolume = new[] { 0.2f };
        dusk.fadeInTime = 1f;
        dusk.maxVolume = 2f;
        dusk.deactivateOnTrigger = true;
        scene.Start();
        rig.player.transform.position = dusk.transform.position;
        scene.Run(0.5f);
        // Half way through the one-second fade, day is at 0.8, not the linear 0.6. The drop of 0.8
        // follows the square of the elapsed fraction: 1 − 0.8 × 0.5² = 0.8.
        Assert.Equal(0.8f, day.volume, 2);
        scene.Run(0.6f);
        Assert.Equal(0.2f, day.volume, 3);
        Assert.Equal(0.8f, night.volume);
        rig.player.transform.position = Vector3.zero;
        Engine.Frame(Scene.FrameTime);
        // Day is reset to 1 and the trigger entered again; since deactivateOnTrigger fired the
        // first time, day stays at 1.
        day.volume = 1f;
        rig.player.transform.position = dusk.transform.position;
        scene.Run(1.1f);
        Assert.Equal(1f, day.volume);
    }

    [Fact]
    public void MusicStartPlaysAfterItsDelay()
    {
        scene.Player();
        AudioSource horn = Layer("Horn", 1f);
        horn.playOnAwake = false;
        MusicStart start = scene.Box<MusicStart>(Vector3.zero, 1f, true);
        start.clips = new[] { horn };
        start.delay = 0.5f;
        scene.Start();
        scene.Run(0.45f);
        Assert.False(horn.isPlaying);
        // At 0.45 s the horn is still inside its 0.5 s delay; by 0.55 s it plays.
        scene.Run(0.1f);
        Assert.True(horn.isPlaying);
    }

    [Fact]
    public void StartMusicOnLoadPlaysOnTheFirstFrame()
    {
        AudioSource bass = Layer("Bass", 1f), flute = Layer("Flute", 1f);
        bass.playOnAwake = flute.playOnAwake = false;
        scene.Add<StartMusicOnLoad>("Loader").clips = new[] { bass, flute };
        scene.Start();
        // The single frame run by Start is enough for both clips to start. played still holds two
        // entries half a second later, so they are not restarted.
        Assert.True(bass.isPlaying && flute.isPlaying);
        scene.Run(0.5f);
        Assert.Equal(2, AudioSource.played.Count);
    }

    [Fact]
    public void MusicFadeFollowsItsFadeOutAndFadeInTriggers()
    {
        PlayerRig rig = scene.Player();
        MusicFade fade = scene.Add<MusicFade>("Music Fade");
        fade.source = Layer("Theme", 1f);
        fade.fadeDuration = 1f;
        fade.minVolume = 0.2f;
        fade.maxVolume = 0.8f;
        scene.Box<MusicFadeOut>(Vector3.zero, 1f, true).musicFade = fade;
        MusicFadeIn fadeIn = scene.Box<MusicFadeIn>(new Vector3(0f, 0f, 20f), 1f, true);
        fadeIn.musicFade = fade;
        scene.Start();
        // The fade-out box is at the player's start, so the fade begins at once; after 1.1 s the
        // theme sits at minVolume.
        scene.Run(1.1f);
        Assert.Equal(0.2f, fade.source.volume);
        rig.player.transform.position = fadeIn.transform.position;
        scene.Run(0.5f);
        // Half a second into the one-second fade in, the volume is half way from 0.2 to 0.8, which
        // is 0.5.
        Assert.Equal(0.5f, fade.source.volume, 1);
    }

    [Fact]
    public void WalkSoundStepsWithTheSurfaceBelow()
    {
        PlayerRig rig = scene.Player();
        AudioSource feet = rig.player.gameObject.AddComponent<AudioSource>();
        WalkSound walk = rig.player.gameObject.AddComponent<WalkSound>();
        AudioClip dirt = Clip("Dirt"), plank = Clip("Plank");
        walk.defaultFootsteps = new[] { dirt };
        walk.baseAudioVolume = 0.8f;
        walk.defaultVolumeModifier = 0.5f;
        walk.timeDelay = 0.5f;
        // The wood floor's box spans z 1 to 11 with its top at y −1, ahead of the player's start,
        // so the first step lands off it.
        GameObject floor = scene.Add("Wood Floor", null, new Vector3(0f, -1.5f, 6f));
        floor.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 10f);
        floor.AddComponent<SurfaceSoundEffect>().footstepSounds = new[] { plank };
        scene.Start();
        Input.SetAxis("Vertical", 1f);
        scene.Run(0.1f);
        // The first step uses the default clip at baseAudioVolume × defaultVolumeModifier = 0.8 ×
        // 0.5 = 0.4.
        Assert.Equal(new[] { dirt }, AudioSource.played);
        Assert.Equal(0.4f, feet.volume, 3);
        // After the 0.5 s timeDelay the second step is on the planks and plays at the full base
        // 0.8.
        scene.Run(0.5f);
        Assert.Equal(new[] { dirt, plank }, AudioSource.played);
        Assert.Equal(0.8f, feet.volume, 3);
    }

    [Fact]
    public void FootPlaysTheSurfaceAndSpawnsItsEffect()
    {
        GameObject puddle = scene.Add("Puddle");
        puddle.AddComponent<BoxCollider>();
        SurfaceSoundEffect splash = puddle.AddComponent<SurfaceSoundEffect>();
        splash.footstepSounds = new[] { Clip("Splash 1"), Clip("Splash 2") };
        puddle.AddComponent<SurfaceParticleEffect>().effect = scene.Add("Droplets");
        // The foot box overlaps the puddle at the origin from the first frame.
        Foot foot = scene.Box<Foot>(Vector3.zero, 1f, true);
        scene.Start();
        // Exactly one clip played, one of the two splashes, and the pitch is expected within 5% of
        // normal.
        Assert.Contains(Assert.Single(AudioSource.played), splash.footstepSounds);
        Assert.InRange(foot.audio.pitch, 0.95f, 1.05f);
        // The spawned copy of the effect is found by its "(Clone)" name and must sit at the foot.
        CameraActorTests.Near(foot.transform.position, GameObject.Find("Droplets(Clone)").transform.position);
    }
}
