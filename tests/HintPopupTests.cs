/*
 * Tests the hint text, its screen trackers, the GUI prompt, the Timer class and the pausing popup.
 * MakeHint builds a Hint whose tracker prefab sits under an inactive root. Marker finds a target's
 * tracker by matching each tracker image's position to the target's screen point from the main
 * camera, keeping the highest alpha. The chain tests add steps to one object and pass them to
 * scene.Chain in the order added. Cumulative Run times are chosen to fall just before or after
 * each WaitStep ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintPopupTests
{
    // The hint display, its HintTracker prefab (image at alpha 0.8) kept out of play.
    static Hint MakeHint(Scene scene)
    {
        Hint hint = scene.Add<Hint>("Hint");
        hint.hintText = scene.Add<Text>("Hint Text", hint.transform);
        hint.trackerManager = scene.Add<TrackerManager>("Trackers", hint.transform);
        GameObject prefabs = new GameObject("Prefabs");
        // The root is deactivated before the prefab is added under it, so the template itself
        // never runs.
        prefabs.SetActive(false);
        Image image = scene.Add<Image>("HintTracker", prefabs.transform);
        image.color = new Color(1f, 1f, 1f, 0.8f);
        HintTracker prefab = image.gameObject.AddComponent<HintTracker>();
        prefab.image = image;
        hint.trackerManager.trackerPrefab = prefab;
        return hint;
    }

    // The alpha of the tracker image drawn on the target's screen spot (0 when none).
    static float Marker(Hint hint, Transform target)
    {
        Vector3 spot = Camera.main.WorldToScreenPoint(target.position);
        // DefaultIfEmpty(0) makes a target without a tracker read 0 instead of making Max throw.
        return hint.trackerManager.GetComponentsInChildren<Image>().Where(i => i.transform.position == spot).Select(i => i.color.a).DefaultIfEmpty(0f).Max();
    }

    [Fact]
    public void TimedAndCountedTriggersShowLaterThenHideTriggerFadesOut()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Hint hint = MakeHint(scene);
        HintTrigger timed = scene.Box<HintTrigger>(Vector3.zero, 1f, true);
        timed.hint = "Look up";
        timed.time = 1f;
        // This hint shows 1 s after entry, and the trigger deactivates itself on entry.
        timed.disableOnTrigger = true;
        HintTrigger counted = scene.Box<HintTrigger>(new Vector3(10f, 0f, 0f), 1f, true);
        counted.hint = "Find two shards";
        counted.count = 2;
        scene.Box<HideHintTrigger>(new Vector3(20f, 0f, 0f), 1f, true);
        scene.Start();

        scene.Run(0.9f);
        Assert.Equal("", hint.hintText.text);
        // At 0.9 s there is no text yet, but the trigger is already off. By 1.4 s the hint shows
        // at full alpha.
        Assert.False(timed.gameObject.activeSelf);
        scene.Run(0.5f);
        Assert.Equal("Look up", hint.hintText.text);
        Assert.Equal(1f, hint.hintText.color.a);

        rig.player.transform.position = new Vector3(10f, 0f, 0f);
        scene.Run(0.1f);
        // The counted hint waits until Count has risen twice, so one increment leaves the earlier
        // hint in place.
        Hint.Instance.Count++;
        Assert.Equal("Look up", hint.hintText.text);
        Hint.Instance.Count++;
        Assert.Equal("Find two shards", hint.hintText.text);
        // The counted trigger stays active because disableOnTrigger was not set on it.
        Assert.True(counted.gameObject.activeSelf);

        rig.player.transform.position = new Vector3(20f, 0f, 0f);
        scene.Run(0.2f);
        // The hide trigger fades the text: partly faded at 0.2 s and gone by 0.4 s.
        Assert.InRange(hint.hintText.color.a, 0.1f, 0.9f);
        scene.Run(0.2f);
        Assert.Equal(0f, hint.hintText.color.a);

        // A hint queued by count takes the place of one queued by time, timer and all.
        hint.ShowHint("Soon", 0.5f);
        hint.ShowHint("Find three", 3);
        scene.Run(1f);
        // After 1 s "Soon" has still not appeared, because the count-based hint replaced it and
        // Count has not reached 3.
        Assert.Equal(0f, hint.hintText.color.a);
    }

    [Fact]
    public void ChainSwapsTargetsKeepingSharedTrackersThenStopsOneAndHides()
    {
        Scene scene = new Scene();
        scene.Player();
        Hint hint = MakeHint(scene);
        Transform a = scene.Add("A", null, new Vector3(-2f, 1f, 5f)).transform;
        Transform b = scene.Add("B", null, new Vector3(0f, 1f, 5f)).transform;
        Transform c = scene.Add("C", null, new Vector3(2f, 1f, 5f)).transform;
        GameObject chain = scene.Add("Chain");
        ShowHintStep show = chain.AddComponent<ShowHintStep>();
        show.hint = "Pick one";
        // Timeline: from 0 s "Pick one" tracks A and B; at 1 s the text clears and B and C are
        // tracked; at 2 s C's tracker stops; at 3 s the hint hides.
        show.targets = new[] { a, b };
        chain.AddComponent<WaitStep>().totalTime = 1f;
        chain.AddComponent<TrackHintTargetsStep>().targets = new[] { b, c };
        chain.AddComponent<WaitStep>().totalTime = 1f;
        chain.AddComponent<HideTrackerStep>().target = c;
        chain.AddComponent<WaitStep>().totalTime = 1f;
        chain.AddComponent<HideHintStep>();
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();

        manager.Play();
        scene.Run(0.9f);
        Assert.Equal("Pick one", hint.hintText.text);
        Assert.Equal(0.8f, Marker(hint, a), 3);
        Assert.Equal(0.8f, Marker(hint, b), 3);
        scene.Run(0.15f);
        Assert.Equal("", hint.hintText.text);
        // B keeps its tracker across the swap because it is in both lists. A's tracker is freed by
        // 1.85 s and C has gained one.
        Assert.Equal(0.8f, Marker(hint, b), 3);
        scene.Run(0.8f);
        Assert.Equal(0f, Marker(hint, a));
        Assert.Equal(0.8f, Marker(hint, c), 3);
        scene.Run(1f);
        // At 2.85 s C's tracker is gone and B's remains. At 3.85 s the chain has ended, B's
        // tracker is freed and the text alpha is 0.
        Assert.Equal(0f, Marker(hint, c));
        Assert.Equal(0.8f, Marker(hint, b), 3);
        scene.Run(1f);
        Assert.False(StepManager.IsPlaying);
        Assert.Equal(0f, Marker(hint, b));
        Assert.Equal(0f, hint.hintText.color.a);
    }

    [Fact]
    public void HideHintAtZeroClearsTextAndFreesTrackersAtOnce()
    {
        Scene scene = new Scene();
        scene.Player();
        Hint hint = MakeHint(scene);
        Transform a = scene.Add("A", null, new Vector3(0f, 1f, 5f)).transform;
        Transform b = scene.Add("B", null, new Vector3(1f, 1f, 5f)).transform;
        scene.Start();
        hint.ShowHint("Here", a);
        scene.Run(0.5f);

        // A zero-length hide clears the text within the call, before any frame runs.
        hint.HideHint(0f);
        Assert.Equal("", hint.hintText.text);
        hint.trackerManager.TrackTarget(b);
        // Tracking B reuses the tracker freed from A, so only one tracker exists.
        Assert.Single(hint.trackerManager.GetComponentsInChildren<HintTracker>());
        // The freed tracker now serves another caller, and the faded hint leaves it alone.
        scene.Run(1f);
        Assert.Equal(0.8f, Marker(hint, b), 3);
    }

    [Fact]
    public void PromptStepSetsLabelsFadesInAndTracksThenFadesOutAndStops()
    {
        Scene scene = new Scene();
        scene.Player();
        Hint hint = MakeHint(scene);
        Transform door = scene.Add("Door", null, new Vector3(0f, 1f, 5f)).transform;
        GUIPrompt prompt = scene.Add<GUIPrompt>("Prompt");
        prompt.sprites = new[] { scene.Add<UISprite>("Icon", prompt.transform) };
        prompt.labels = new[] { scene.Add<UILabel>("Line 1", prompt.transform), scene.Add<UILabel>("Line 2", prompt.transform) };
        prompt.labels[1].text = "to open";
        GameObject chain = scene.Add("Chain");
        GUIPromptStep on = chain.AddComponent<GUIPromptStep>();
        on.guiPrompt = prompt;
        on.isDisplaying = true;
        // The third entry has no label and is dropped. The empty second entry leaves "to open"
        // unchanged.
        on.promptText = new[] { "Press E", "", "dropped" };
        on.target = door;
        chain.AddComponent<WaitStep>().totalTime = 1.5f;
        GUIPromptStep off = chain.AddComponent<GUIPromptStep>();
        off.guiPrompt = prompt;
        off.target = door;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();

        manager.Play();
        Assert.Equal("Press E", prompt.labels[0].text);
        Assert.Equal("to open", prompt.labels[1].text);
        scene.Run(0.5f);
        // Sprites and labels fade in: about half at 0.5 s, full by 1.1 s, when the door also has
        // its tracker.
        Assert.InRange(prompt.sprites[0].alpha, 0.4f, 0.6f);
        Assert.InRange(prompt.labels[1].alpha, 0.4f, 0.6f);
        scene.Run(0.6f);
        Assert.Equal(1f, prompt.labels[0].alpha);
        Assert.Equal(0.8f, Marker(hint, door), 3);
        // By 2.6 s the off step has faded the prompt and freed the tracker, but the label texts
        // are kept.
        scene.Run(1.5f);
        Assert.Equal(0f, prompt.labels[0].alpha);
        Assert.Equal(0f, Marker(hint, door));
        Assert.Equal("Press E", prompt.labels[0].text);
    }

    [Fact]
    public void TimerFinishesOnceStaysInRangeAndCarriesExcess()
    {
        Timer timer = new Timer(1f);
        int finished = 0;
        timer.TimerFinished += () => finished++;
        // Value accumulates to 0.6. Adding 0.7 passes 1, so Update returns true and the event
        // fires.
        Assert.False(timer.Update(0.6f));
        Assert.Equal(0.6f, timer.Value, 4);
        Assert.True(timer.Update(0.7f));
        // Later updates still return true but never fire the event again, and Value stays at 1.
        Assert.True(timer.Update(0.1f));
        Assert.Equal(1, finished);
        Assert.Equal(1f, timer.Value);
        timer.Value = 2f;
        // A Value set above the total reads back as 1.
        Assert.Equal(1f, timer.CurrentTime);

        // A ranged timer picks a new TotalTime between 2 and 6 on each Reset.
        Timer ranged = new Timer(2f, 6f);
        for (int i = 0; i < 20; i++)
        {
            ranged.Reset();
            Assert.InRange(ranged.TotalTime, 2f, 6f);
        }
        ranged.Update(ranged.TotalTime + 0.5f);
        // Refresh keeps the excess: updated 0.5 past TotalTime, CurrentTime becomes 0.5.
        // Refresh(3) after 5.5 on a total of 5 likewise leaves 0.5.
        ranged.Refresh();
        Assert.Equal(0.5f, ranged.CurrentTime, 3);
        timer.Reset(5f);
        timer.Update(5.5f);
        timer.Refresh(3f);
        Assert.Equal(0.5f, timer.CurrentTime, 3);
    }

    [Fact]
    public void PopupStopsTimeSizesToTextAndClosesOnClickAfterDelay()
    {
        Scene scene = new Scene();
        Popup popup = scene.Add<Popup>("Popup");
        popup.popupBackground = scene.Add<Image>("Background", popup.transform);
        popup.popupBackground.rectTransform.sizeDelta = new Vector2(300f, 100f);
        popup.popupText = scene.Add<Text>("Text", popup.transform);
        popup.popupText.rectTransform.sizeDelta = new Vector2(260f, 60f);
        popup.delayTimer = new Timer(0.5f);
        int finished = 0;
        popup.Finished += () => finished++;
        scene.Start();
        Assert.False(popup.popupText.gameObject.activeSelf);

        // Showing the popup sets timeScale to 0 and widens the background to the text's preferred
        // width plus 40, keeping its height at 100.
        Popup.Instance.ShowPopup("You found the key to the cellar door!!");
        Assert.True(popup.popupText.gameObject.activeSelf);
        Assert.True(popup.popupBackground.gameObject.activeSelf);
        Assert.Equal("You found the key to the cellar door!!", popup.popupText.text);
        Assert.Equal(new Vector2(popup.popupText.preferredWidth + 40f, 100f), popup.popupBackground.rectTransform.sizeDelta);
        Assert.Equal(0f, Time.timeScale);
        // A click at 0.3 s, inside the 0.5 s delay, is ignored. At 0.6 s a click closes the popup,
        // restores timeScale 1 and fires Finished once.
        scene.Run(0.3f);
        scene.Press(KeyCode.Mouse0);
        Assert.True(popup.popupText.gameObject.activeSelf);
        scene.Run(0.3f);
        scene.Press(KeyCode.Mouse0);
        Assert.False(popup.popupText.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, finished);
    }
}
