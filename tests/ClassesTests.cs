/*
 * Checks unrelated game behaviours, each test on its own Scene. They cover pausing during a spoken
 * line, timed screen fades, an emote turn, hint text with screen-space trackers, and the brat's
 * run between nodes and its capture. They also cover a string dictionary carried through
 * Instantiate and vertex-data clones. Each test builds its objects, starts the scene, and drives
 * it with Run, Press or direct calls before asserting. Overlay reads the recorded GUI draws for
 * the fade test, and Roster only hosts a dictionary field for the serialization test.
 */
using System.Collections.Generic;
using System.Linq;
using Mivolia.VPaint;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassesTests
{
    [Fact]
    public void PauseKeyHoldsTheSpokenLineAndResumeCarriesItOn()
    {
        Scene scene = new Scene();
        scene.Player();
        PauseMenu pause = scene.Add<PauseMenu>("Pause Menu");
        pause.menu = scene.Add("Menu", pause.transform);
        scene.Add<AudioPlayer>("Dialogue Player");
        SubtitleManager subtitle = scene.Add<SubtitleManager>("Subtitle");
        subtitle.text = scene.Add<UILabel>("Subtitle Label", subtitle.transform);
        DialogueStep line = scene.Add<DialogueStep>("Chain");
        // 44100 samples at 44100 Hz make a one-second clip, so it is still playing 0.5 s in.
        line.dialogueClip = AudioClip.Create("Salve", 44100, 1, 44100, false);
        line.text = new[] { "Salve!" };
        StepManager manager = scene.Chain(line);
        scene.Start();
        manager.Play();
        scene.Run(0.5f);
        AudioSource voice = GameObject.Find("Dialogue Player").GetComponent<AudioSource>();
        float at = voice.time;
        Assert.True(voice.isPlaying && at > 0.4f);
        Assert.Equal("Salve!", subtitle.text.text);

        // Escape pauses: the voice stops where it was, time scale drops to zero, the cursor is
        // freed and the menu appears. The half second run while paused must not move the clip.
        scene.Press(KeyCode.Escape);
        scene.Run(0.5f);
        Assert.False(voice.isPlaying);
        Assert.Equal(at, voice.time);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Screen.lockCursor);
        Assert.True(pause.menu.activeSelf);

        // The second Escape resumes from the held point, within 0.05 s. The single entry in
        // AudioSource.played shows that resuming did not start the clip again.
        scene.Press(KeyCode.Escape);
        Assert.True(voice.isPlaying);
        Assert.InRange(voice.time, at, at + 0.05f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Screen.lockCursor);
        Assert.False(pause.menu.activeSelf);
        Assert.Single(AudioSource.played);
        scene.Run(2f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);

        // A step that waits for a click frees the cursor; a pause there gives it back free.
        Screen.lockCursor = false;
        scene.Press(KeyCode.Escape);
        scene.Press(KeyCode.Escape);
        Assert.False(Screen.lockCursor);

        // A line the chain does not wait for still pauses.
        line.waitUntilFinished = false;
        // Replays the finished chain; one frame starts the line before Escape is pressed.
        manager.Play();
        Engine.Frame(Scene.FrameTime);
        scene.Press(KeyCode.Escape);
        Assert.False(voice.isPlaying);
    }

    [Fact]
    public void FadeStepsDarkenTheScreenOverTheirTimeAndClearIt()
    {
        Scene scene = new Scene();
        scene.Player();
        scene.Add<FadeManager>("Fader");
        GameObject chain = scene.Add("Chain");
        FadeStep dark = chain.AddComponent<FadeStep>(), clear = chain.AddComponent<FadeStep>();
        // dark goes to full dark over 1 s. clear keeps its default target and fades over 0.5 s,
        // and the last check expects no overlay at all.
        dark.targetFade = dark.fadeTime = 1f;
        clear.fadeTime = 0.5f;
        dark.waitUntilFaded = clear.waitUntilFaded = true;
        StepManager manager = scene.Chain(dark, clear);
        scene.Start();
        manager.Play();
        float start = Time.time;
        scene.Run(0.5f);
        // Half the time gives half the alpha.
        Assert.Equal(0.5f, Overlay(), 1);
        // Since dark waits until faded, the switch to clear must come about 1 s after the start,
        // with the overlay fully dark.
        scene.Run(1f, () => manager.currentStep == clear);
        Assert.Equal(1f, Time.time - start, 1);
        Assert.Equal(1f, Overlay());
        scene.Run(1f, () => !manager.playingSteps);
        Assert.Equal(0f, Overlay());
    }

    [Fact]
    public void EmoteStepTurnsTheActorByYawAtItsSpeedThenHoldsTheEmote()
    {
        Scene scene = new Scene();
        scene.Player();
        MythosAnimator actor = scene.Add<MythosAnimator>("Actor");
        Animator animator = scene.Add<Animator>("Model", actor.transform);
        EmoteStep step = scene.Add<EmoteStep>("Chain");
        step.actor = actor;
        step.turnToTarget = scene.Add("Target", null, new Vector3(10f, 5f, 0f)).transform;
        step.emote = EmoteState.Point;
        step.turnSpeed = 90f;
        StepManager manager = scene.Chain(step);
        scene.Start();
        manager.Play();
        scene.Run(0.5f);
        // The target is on +x and 5 up. At 90 degrees a second the actor is halfway after 0.5 s,
        // at 45 degrees of yaw with no pitch, and the emote is not yet set.
        Assert.InRange(Quaternion.Angle(actor.transform.rotation, Quaternion.Euler(0f, 45f, 0f)), 0f, 1.5f);
        Assert.Equal(0, animator.GetInteger("Emote"));
        scene.Run(1f, () => !manager.playingSteps);
        Assert.InRange(Quaternion.Angle(actor.transform.rotation, Quaternion.Euler(0f, 90f, 0f)), 0f, 1f);
        // The emote is written to the child Animator only once the turn is done.
        Assert.Equal((int)EmoteState.Point, animator.GetInteger("Emote"));
    }

    [Fact]
    public void HintTriggerShowsTextAndTrackersAndHidingFreesTheTrackers()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Hint hint = scene.Add<Hint>("Hint");
        hint.hintText = scene.Add<Text>("Hint Text");
        hint.trackerManager = scene.Add<TrackerManager>("Trackers");
        GameObject prefabs = new GameObject("Prefabs");
        // An inactive parent keeps the marker prefab out of play; the trackers that appear under
        // the tracker manager are what the test inspects.
        prefabs.SetActive(false);
        Image image = scene.Add<Image>("Marker", prefabs.transform);
        HintTracker marker = image.gameObject.AddComponent<HintTracker>();
        marker.image = image;
        hint.trackerManager.trackerPrefab = marker;
        Transform[] targets = { scene.Add("Door", null, new Vector3(-2f, 1f, 20f)).transform, scene.Add("Key", null, new Vector3(2f, 1f, 20f)).transform };
        // Three trigger boxes along z: show at 3, hide at 6, show again at 9. The player is moved
        // into each one in turn.
        HintTrigger show = scene.Box<HintTrigger>(new Vector3(0f, 0f, 3f), 2f, true);
        show.hint = "Find the key";
        show.targets = targets;
        scene.Box<HideHintTrigger>(new Vector3(0f, 0f, 6f), 2f, true);
        HintTrigger again = scene.Box<HintTrigger>(new Vector3(0f, 0f, 9f), 2f, true);
        again.targets = new[] { targets[1] };
        scene.Start();

        rig.player.transform.position = new Vector3(0f, 0f, 3f);
        scene.Run(0.1f);
        HintTracker[] shown = hint.trackerManager.GetComponentsInChildren<HintTracker>();
        Assert.Equal("Find the key", hint.hintText.text);
        // After 0.1 s the text is part way through fading in; it is fully visible 0.5 s later.
        Assert.InRange(hint.hintText.color.a, 0.1f, 0.5f);
        Assert.Equal(targets, shown.Select(t => t.Target));
        scene.Run(0.5f);
        Assert.Equal(1f, hint.hintText.color.a);
        Assert.All(shown, t => Assert.Equal(1f, t.image.color.a));
        // Each tracker sits at its target's screen point as seen through the player camera.
        Assert.Equal(rig.camera.WorldToScreenPoint(targets[0].position), shown[0].transform.position);

        rig.player.transform.position = new Vector3(0f, 0f, 6f);
        scene.Run(1f);
        Assert.Equal(0f, hint.hintText.color.a);
        Assert.All(shown, t => Assert.Equal(0f, t.image.color.a));
        // Hiding fades the text and trackers to zero and clears every tracker's Target.
        Assert.All(shown, t => Assert.Null(t.Target));

        rig.player.transform.position = new Vector3(0f, 0f, 9f);
        scene.Run(0.5f);
        // The second trigger reuses the same tracker objects rather than adding new ones, and the
        // first tracker takes the key.
        Assert.Equal(shown, hint.trackerManager.GetComponentsInChildren<HintTracker>());
        Assert.Equal(targets[1], shown[0].Target);
        Assert.Equal(1f, shown[0].image.color.a);
    }

    [Fact]
    public void BratRunsToTheFartherNodeWhenNearedAndStopsWhenCaught()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        BratChildV2 brat = scene.Add<BratChildV2>("Brat", null, new Vector3(0f, 0f, 10f));
        brat.gameObject.AddComponent<NavMeshAgent>();
        brat.currentNode = scene.Add<BratNodeV2>("Node", null, brat.transform.position);
        // From the player's spot at z 4, near is about 6.4 away and far about 14.9, so far is the
        // node to run to.
        BratNodeV2 near = scene.Add<BratNodeV2>("Near", null, new Vector3(5f, 0f, 8f)), far = scene.Add<BratNodeV2>("Far", null, new Vector3(-5f, 0f, 18f));
        brat.currentNode.connectingNodes = new[] { near, far };
        scene.Box<BratBubble>(brat.transform.position, 12f, true, brat.transform);
        scene.Box<BratCatchBubble>(brat.transform.position, 2f, true, brat.transform);
        scene.Start();

        rig.player.transform.position = new Vector3(0f, 0f, 4f);
        scene.Run(1f);
        // After 1 s the brat must be 3.5 units closer to far than where it started, to one decimal
        // place.
        Assert.Equal(Vector3.Distance(new Vector3(0f, 0f, 10f), far.transform.position) - 3.5f, Vector3.Distance(brat.transform.position, far.transform.position), 1);
        // Standing on the brat puts the player inside the size-2 catch bubble; from then on the
        // brat's position must not change.
        rig.player.transform.position = brat.transform.position;
        scene.Run(0.1f);
        Vector3 caught = brat.transform.position;
        scene.Run(1f);
        Assert.Equal(caught, brat.transform.position);
    }

    [Fact]
    public void StringDictionaryKeepsItsPairsThroughSerialization()
    {
        Scene scene = new Scene();
        Roster roster = scene.Add<Roster>("Roster");
        roster.names.Add("Bibulus", "host");
        roster.names.Add("Cornelia", "cook");
        // The pairs are flushed to serialized form before Instantiate copies the component, and
        // the copy rebuilds its dictionary afterwards. The sorted pairs of both must then match.
        roster.names.OnBeforeSerialize();
        Roster copy = Object.Instantiate(roster);
        copy.names.OnAfterDeserialize();
        Assert.Equal(roster.names.OrderBy(p => p.Key), copy.names.OrderBy(p => p.Key));
    }

    [Fact]
    public void VertexDataCloneIsAnUndoStepThatLaterEditsLeaveAlone()
    {
        Scene scene = new Scene();
        VPaintObject wall = scene.Add<VPaintObject>("Wall");
        VPaintVertexData data = new VPaintVertexData { vpaintObject = wall, colors = new[] { Color.red, Color.blue }, transparency = new[] { 0.25f, 1f } };
        // The clone must share the vpaintObject reference but hold its own colour and transparency
        // arrays. That way, edits made to data after cloning leave undo unchanged.
        VPaintVertexData undo = data.Clone();
        data.colors[0] = Color.green;
        data.transparency[1] = 0f;
        Assert.Same(wall, undo.vpaintObject);
        Assert.Equal(new[] { Color.red, Color.blue }, undo.colors);
        Assert.Equal(new[] { 0.25f, 1f }, undo.transparency);
    }

    // The alpha of the last full-screen texture drawn.
    private static float Overlay()
    {
        // Full-screen means the rect matches Screen width and height exactly; Last throws if no
        // such draw was recorded.
        return GUI.drawn.Last(d => d.texture != null && d.rect.width == Screen.width && d.rect.height == Screen.height).color.a;
    }
}

/// <summary>
/// Hosts a StringAndStringDictionary so the serialization test can copy it with Instantiate.
/// </summary>
public class Roster : MonoBehaviour
{
    public StringAndStringDictionary names;
}
