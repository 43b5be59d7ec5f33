/*
 * Checks the dialogue box and the story steps built on it: slide and fade timing, typed text,
 * played clips, and which branch a chain takes. Each helper builds a piece as its step expects to
 * find it in the scene. Those pieces are the wired box, the subtitle set, branch steps whose
 * markers show whether the chain went through them, and a three-statement testimony. Clips are
 * counted through AudioSource.played. Time advances through scene.Run, optionally until a
 * condition holds, and scene.RunToEnd reports how long a chain took. Values caught partway through
 * a slide or fade are checked with ranges.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogueTests
{
    static AudioClip Clip(string name, float seconds = 1f)
    {
        // The clip is one channel at 100 Hz with seconds × 100 samples, so it lasts the given
        // time. For example, Clip("voice", 2f) has 200 samples, which is 2 seconds.
        return AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);
    }

    static int Heard(AudioClip clip)
    {
        // Counts the entries of AudioSource.played that are this clip, that is, how often the clip
        // was started.
        return AudioSource.played.Count(c => c == clip);
    }

    // The dialogue box as its prefab wires it, shown at y -200 and hidden at y -400; a line holds six characters.
    static DialogueBox Box(Scene scene)
    {
        DialogueBox box = scene.Add<DialogueBox>("Dialogue Box", null, new Vector3(0f, -200f, 0f));
        Transform t = box.transform;
        box.dialogueLabel = scene.Add<UILabel>("Dialogue", t);
        box.dialogueLabel.font = scene.Add<UIFont>("Font", t);
        // This width gives six characters a line, so "Hi, you there." wraps to "Hi, \nyou
        // \nthere.", as the first test checks.
        box.dialogueLabel.lineWidth = 60;
        box.speakerLabel = scene.Add<UILabel>("Speaker", t);
        box.dialogueBackgroundSprite = scene.Add<UISprite>("Dialogue Background", t);
        box.speakerBackgroundSprite = scene.Add<UISprite>("Speaker Background", t);
        box.advanceArrowSprite = scene.Add<UISprite>("Advance", t);
        box.backArrowSprite = scene.Add<UISprite>("Back", t);
        box.forwardArrowSprite = scene.Add<UISprite>("Forward", t);
        box.hiddenPosition = scene.Add("Hidden", null, new Vector3(0f, -400f, 0f));
        box.blipMaleClip = Clip("blip");
        // With one theme, {m0} picks it and {m1} falls past the list, which the second test
        // expects to play nothing.
        box.music = new[] { Clip("theme") };
        scene.Add<AudioPlayer>("Music Player");
        return box;
    }

    // What a DialogueStep finds in its scene: the pause menu, the "Dialogue Player" and the subtitles.
    public static SubtitleManager Subtitles(Scene scene)
    {
        scene.Add<PauseMenu>("Pause Menu");
        scene.Add<AudioPlayer>("Dialogue Player");
        SubtitleManager subtitles = scene.Add<SubtitleManager>("Subtitles");
        subtitles.text = scene.Add<UILabel>("Subtitle", subtitles.transform);
        subtitles.background = scene.Add<UISprite>("Subtitle Background", subtitles.transform);
        return subtitles;
    }

    [Fact]
    public void BoxSlidesInTypesTheLineAndSlidesOut()
    {
        Scene scene = new Scene();
        DialogueBox box = Box(scene);
        scene.Start();
        UILabel label = box.dialogueLabel;

        // The {m0} tag starts the theme once and is not shown: typing begins with "H".
        box.Display("Ann", "{m0}Hi, you there.");
        scene.Run(0.5f);
        // Halfway through the slide from -400 to -200 the box sits near -300, and the text is
        // still transparent.
        Assert.InRange(box.transform.position.y, -310f, -290f);
        Assert.Equal(0f, label.alpha);
        // The run stops early as soon as the first character appears, at most 0.6 seconds later.
        scene.Run(0.6f, () => label.text != "");
        Assert.Equal(-200f, box.transform.position.y);
        Assert.Equal("H", label.text);
        Assert.Equal(1f, label.alpha);
        Assert.Equal("Ann", box.speakerLabel.text);
        Assert.Equal(1, Heard(box.music[0]));
        // Typing pauses after the comma: "Hi," is still shown 0.18 seconds on, and the space
        // arrives within the next 0.05.
        scene.Run(0.2f, () => label.text == "Hi,");
        scene.Run(0.18f);
        Assert.Equal("Hi,", label.text);
        scene.Run(0.05f);
        Assert.Equal("Hi, ", label.text);
        Assert.False(box.IsFinishedTyping);
        scene.Run(2f, () => box.IsFinishedTyping);
        Assert.Equal("Hi, \nyou \nthere.", label.text);
        // Blips play while characters are typed, between three and nine times for this line.
        Assert.InRange(Heard(box.blipMaleClip), 3, 9);

        box.Display("Ann", "[ff0000]Says[-] it all.");
        scene.Run(1f, () => label.text.EndsWith(" "));
        // Mouse0 during typing finishes the line at once, and the color markup is kept as given.
        scene.Press(KeyCode.Mouse0);
        Assert.True(box.IsFinishedTyping);
        Assert.Equal("[ff0000]Says[-] it all.", label.text);

        box.Hide();
        // Hide clears the text's alpha at once, before the box starts sliding down.
        Assert.Equal(0f, label.alpha);
        scene.Run(0.5f);
        Assert.InRange(box.transform.position.y, -310f, -290f);
        // About 1.05 seconds after Hide, the box rests at the hidden height with its background
        // faded out.
        scene.Run(0.55f);
        Assert.Equal(-400f, box.transform.position.y);
        Assert.Equal(0f, box.dialogueBackgroundSprite.alpha);
    }

    [Fact]
    public void EmptyLineSkipsTypingAndMusicPastTheListIsDropped()
    {
        Scene scene = new Scene();
        DialogueBox box = Box(scene);
        scene.Start();

        box.Display("Ann", "");
        // An empty line counts as typed once the slide-in ends, and the advance arrow fades in
        // over the next 0.3 seconds.
        scene.Run(1.05f);
        Assert.True(box.IsFinishedTyping);
        Assert.Equal("", box.dialogueLabel.text);
        scene.Run(0.3f);
        Assert.True(box.advanceArrowSprite.alpha > 0.5f);

        // A line given while the box slides out brings it back.
        box.Hide();
        scene.Run(0.5f);
        box.Display("Ann", "{m1}Go.");
        scene.Run(1f, () => box.IsFinishedTyping);
        Assert.Equal("Go.", box.dialogueLabel.text);
        // Matching by name catches any clip called "theme", so the count shows that {m1} started
        // none.
        Assert.Equal(0, AudioSource.played.Count(c => c.name == "theme"));
        // With the box already shown, an empty line is finished within a single frame.
        box.Display("Ann", "");
        Engine.Frame(Scene.FrameTime);
        Assert.True(box.IsFinishedTyping);
    }

    // A step that switches on a marker, to tell where the chain went on.
    static ActivateGameObjectStep Branch(Scene scene)
    {
        ActivateGameObjectStep step = scene.Add<ActivateGameObjectStep>("Branch");
        GameObject marker = scene.Add("Marker", step.transform);
        marker.SetActive(false);
        step.gameObjects = new[] { marker };
        return step;
    }

    static bool Taken(Step branch)
    {
        // The cast only works for steps built by Branch.
        return ((ActivateGameObjectStep)branch).gameObjects[0].activeSelf;
    }

    // The box shows a line, fully typed, as it stands when a step takes over.
    static DialogueBox ShownBox(Scene scene)
    {
        DialogueBox box = Box(scene);
        // ShownBox starts the scene, so everything a test needs must be added before calling it.
        scene.Start();
        box.Display("Ann", "Hi.");
        scene.Run(2f, () => box.IsFinishedTyping);
        return box;
    }

    [Fact]
    public void InstructionFadesInWaitsForAKeyAndFadesOut()
    {
        Scene scene = new Scene();
        scene.Player();
        InstructionStep step = scene.Add<InstructionStep>("Instruction", scene.Add("UI").transform);
        step.text = "Press any key";
        step.backgroundSprite = scene.Add<UISprite>("Background", step.transform);
        step.textLabel = scene.Add<UILabel>("Text", step.transform);
        // The step before it switches it on in the same frame, so it starts before its Start.
        step.gameObject.SetActive(false);
        ActivateGameObjectStep show = scene.Add<ActivateGameObjectStep>("Show");
        show.gameObjects = new[] { step.gameObject };
        // Branch comes first so the chain runs something before show switches the instruction on.
        StepManager chain = scene.Chain(Branch(scene), show, step);
        DialogueBox box = ShownBox(scene);
        UILabel text = step.textLabel;

        chain.Play();
        scene.Run(0.2f);
        // Within 0.2 seconds the instruction has cleared the box's text and sent the box to its
        // hidden height, and its own text is about halfway faded in.
        Assert.Equal(-400f, box.transform.position.y);
        Assert.Equal("", box.dialogueLabel.text);
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("Press any key", text.text);
        Assert.InRange(text.alpha, 0.3f, 0.6f);
        // Space is pressed during the fade-in, yet a second later the step is still playing at
        // full alpha.
        scene.Press(KeyCode.Space);
        scene.Run(1f);
        Assert.Equal(1f, text.alpha);
        Assert.Equal(1f, step.backgroundSprite.alpha);
        Assert.True(StepManager.IsPlaying);
        // Return starts the fade-out, and the chain ends about half a second later with the label
        // off.
        scene.Press(KeyCode.Return);
        Assert.InRange(text.alpha, 0.8f, 1f);
        Assert.InRange(scene.RunToEnd(chain), 0.4f, 0.55f);
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void ObjectionShowsForASecondAndClearsTheBox()
    {
        Scene scene = new Scene();
        scene.Player();
        ObjectionStep step = scene.Add<ObjectionStep>("Objection");
        step.objectionLabel = scene.Add<UILabel>("Objection Label", step.transform);
        step.objectionSound = Clip("objection");
        Step next = Branch(scene);
        StepManager chain = scene.Chain(step, next);
        DialogueBox box = ShownBox(scene);

        chain.Play();
        // The label shows and the sound plays in the same frame as Play, and the box is cleared
        // and hidden.
        Assert.Equal(1f, step.objectionLabel.alpha);
        Assert.Equal(1, Heard(step.objectionSound));
        Assert.Equal("", box.dialogueLabel.text);
        Assert.Equal(-400f, box.transform.position.y);
        // After about one second the label fades and the chain goes on to the next step.
        Assert.InRange(scene.RunToEnd(chain), 0.98f, 1.05f);
        Assert.Equal(0f, step.objectionLabel.alpha);
        Assert.True(Taken(next));
    }

    // Three statements with their objections; the music player is the scene's second AudioPlayer.
    static TestimonyStep Testimony(Scene scene)
    {
        scene.Player();
        scene.Add<AudioPlayer>("Dialogue Player");
        TestimonyStep step = scene.Add<TestimonyStep>("Testimony");
        step.gameObject.AddComponent<AudioSource>();
        step.speaker = "Ann";
        step.testimonyDialogue = new[] { "One.", "Two.", "Three." };
        // Objection steps line up with the statements by index, so objecting at statement i plays
        // objectSteps[i].
        step.objectionSteps = new Step[] { Branch(scene), Branch(scene), Branch(scene) };
        // The indicator rests at y 100 and slides in from the hidden mark at y 200.
        step.testimonyIndicators = new[] { scene.Add<UISprite>("Indicator", step.transform, new Vector3(0f, 100f, 0f)) };
        step.testimonyIndicatorHiddenPositions = new[] { scene.Add("Indicator Hidden", step.transform, new Vector3(0f, 200f, 0f)).transform };
        step.objectionLabel = scene.Add<UILabel>("Objection Label", step.transform);
        step.testimonyMusic = Clip("testimony", 60f);
        // The middle entry is null, and the tests below only object at statements 0 and 2 to pick
        // up music.
        step.objectionMusic = new[] { Clip("objection 0"), null, Clip("objection 2") };
        step.objectionSound = Clip("objection");
        step.dialogueBox = Box(scene);
        step.musicPlayer = scene.Add<AudioPlayer>("Testimony Music");
        return step;
    }

    // Presses the key once the box has typed its statement.
    static string Page(Scene scene, TestimonyStep step, KeyCode key)
    {
        // Waits up to two seconds for typing to finish and returns the statement shown before the
        // key takes effect.
        scene.Run(2f, () => step.dialogueBox.IsFinishedTyping);
        string shown = step.dialogueBox.dialogueLabel.text;
        scene.Press(key);
        return shown;
    }

    [Fact]
    public void TestimonyPagesStatementsAndObjects()
    {
        Scene scene = new Scene();
        TestimonyStep step = Testimony(scene);
        StepManager chain = scene.Chain(step);
        scene.Start();
        UILabel line = step.dialogueBox.dialogueLabel;
        UISprite indicator = step.testimonyIndicators[0];

        chain.Play();
        // The testimony music starts in the same frame as Play.
        Assert.Equal(1, Heard(step.testimonyMusic));
        scene.Run(0.25f);
        // A quarter second in, the indicator is about halfway down from 200 to 100 and halfway
        // faded in.
        Assert.InRange(indicator.transform.position.y, 140f, 160f);
        Assert.InRange(indicator.alpha, 0.4f, 0.6f);
        Assert.Equal("One.", Page(scene, step, KeyCode.RightArrow));
        Assert.Equal("Two.", Page(scene, step, KeyCode.D));
        // RightArrow and D step forward and A steps back, so the next page shows "Two." again.
        Assert.Equal("Three.", Page(scene, step, KeyCode.A));
        Assert.Equal(100f, indicator.transform.position.y);
        // Space objects to the statement on screen, here index 1. That shows the objection, stops
        // the testimony music and hides the indicator.
        Assert.Equal("Two.", Page(scene, step, KeyCode.Space));
        Assert.Equal(1f, step.objectionLabel.alpha);
        Assert.Equal(1, Heard(step.objectionSound));
        Assert.False(step.musicPlayer.IsPlaying);
        Assert.False(indicator.gameObject.activeSelf);
        Assert.InRange(scene.RunToEnd(chain), 0.95f, 1.05f);
        Assert.Equal(0f, step.objectionLabel.alpha);
        Assert.True(Taken(step.objectionSteps[1]));
        // Only the objection step matching the objected statement is played.
        Assert.False(Taken(step.objectionSteps[0]));
    }

    [Fact]
    public void TestimonyStopsAtEitherEndAndResumesAfterTheObjection()
    {
        Scene scene = new Scene();
        TestimonyStep step = Testimony(scene);
        StepManager chain = scene.Chain(step);
        scene.Start();

        chain.Play();
        // LeftArrow on the first statement stays there.
        Assert.Equal("One.", Page(scene, step, KeyCode.LeftArrow));
        Assert.Equal("One.", Page(scene, step, KeyCode.Space));
        scene.RunToEnd(chain);
        scene.Run(0.1f);
        // The objection music for statement 0 starts shortly after the chain ends.
        Assert.Equal(1, Heard(step.objectionMusic[0]));
        Assert.True(Taken(step.objectionSteps[0]));

        // Replaying resumes at the statement after the one objected to, here "Two.", and
        // RightArrow on the last statement stays put.
        chain.Play();
        Assert.Equal("Two.", Page(scene, step, KeyCode.RightArrow));
        Assert.Equal("Three.", Page(scene, step, KeyCode.RightArrow));
        Assert.Equal("Three.", Page(scene, step, KeyCode.Space));
        scene.RunToEnd(chain);
        scene.Run(0.1f);
        Assert.Equal(1, Heard(step.objectionMusic[2]));
        Assert.True(Taken(step.objectionSteps[2]));

        chain.Play();
        // After an objection on the last statement, the next Play opens on the first one.
        Assert.Equal("One.", Page(scene, step, KeyCode.Space));
    }

    [Fact]
    public void ClickedChoiceHidesTheButtonsAndTakesItsBranch()
    {
        Scene scene = new Scene();
        scene.Player();
        MultipleChoiceStep step = scene.Add<MultipleChoiceStep>("Choice");
        step.choiceButtons = new MultipleChoiceButton[2];
        for (int i = 0; i < 2; i++)
        {
            step.choiceButtons[i] = scene.Add<MultipleChoiceButton>("Button", step.transform);
            scene.Add<UISprite>("Sprite", step.choiceButtons[i].transform);
            scene.Add<UILabel>("Label", step.choiceButtons[i].transform);
        }
        step.choiceSteps = new Step[] { Branch(scene), Branch(scene) };
        StepManager chain = scene.Chain(step);
        scene.Start();
        GameObject second = step.choiceButtons[1].gameObject;
        // The choice buttons start hidden and are shown on Play, with the cursor unlocked for
        // clicking.
        Assert.False(second.activeSelf);

        chain.Play();
        Assert.True(second.activeSelf);
        Assert.Equal(1f, second.GetComponentInChildren<UILabel>().alpha);
        Assert.False(Screen.lockCursor);
        second.SendMessage("OnClick");
        // A click on the first button after the choice is made does not change the branch.
        // DontRequireReceiver keeps SendMessage quiet if nothing receives it.
        step.choiceButtons[0].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        scene.RunToEnd(chain);
        Assert.False(second.activeSelf);
        Assert.True(Screen.lockCursor);
        // Ending the choice hides the buttons, locks the cursor and runs the step at the clicked
        // button's index.
        Assert.True(Taken(step.choiceSteps[1]));
        Assert.False(Taken(step.choiceSteps[0]));
    }

    // Four boxes under the question; entry 5 (boxes 0 and 2) leads on, the others end the chain.
    [Fact]
    public void CheckChoiceTakesTheEntryOfItsTwoTickedBoxes()
    {
        Scene scene = new Scene();
        scene.Player();
        CheckChoiceStep step = scene.Add<CheckChoiceStep>("Check Choice");
        step.speaker = "Ann";
        step.dialogue = "Pick two.";
        step.choiceCheckboxes = new UICheckbox[4];
        for (int i = 0; i < 4; i++)
        {
            step.choiceCheckboxes[i] = scene.Add<UICheckbox>("Box", step.transform);
        }
        step.choiceButton = scene.Add<CheckChoiceButton>("Submit", step.transform);
        step.background = scene.Add<UISprite>("Background", step.transform);
        // Sixteen entries match the 2^4 combinations of four checkboxes, and only entry 5 holds a
        // step.
        step.choiceSteps = new Step[16];
        step.choiceSteps[5] = Branch(scene);
        StepManager chain = scene.Chain(step);
        DialogueBox box = Box(scene);
        scene.Start();
        GameObject button = step.choiceButton.gameObject;

        chain.Play();
        scene.Run(1.2f);
        // After 1.2 seconds only "Pick" is typed, and the checkboxes stay hidden until typing
        // ends.
        Assert.Equal("Pick", box.dialogueLabel.text);
        Assert.False(step.choiceCheckboxes[3].gameObject.activeSelf);
        scene.Run(1f, () => box.IsFinishedTyping);
        scene.Run(0.05f);
        Assert.True(step.choiceCheckboxes[3].gameObject.activeSelf);
        Assert.True(step.background.gameObject.activeSelf);
        step.choiceCheckboxes[0].isChecked = true;
        // Submitting with one box ticked leaves the step waiting and the button shown.
        button.SendMessage("OnClick");
        scene.Run(0.1f);
        Assert.True(button.activeSelf);
        step.choiceCheckboxes[2].isChecked = true;
        button.SendMessage("OnClick");
        // With the second box ticked, submit hides the controls and runs entry 5.
        scene.RunToEnd(chain);
        Assert.False(button.activeSelf);
        Assert.False(step.choiceCheckboxes[0].gameObject.activeSelf);
        Assert.True(Taken(step.choiceSteps[5]));
    }

    static DialogueStep Dialogue(Scene scene, float totalTime, params string[] text)
    {
        DialogueStep step = scene.Add<DialogueStep>("Dialogue");
        step.totalTime = totalTime;
        step.text = text;
        return step;
    }

    static SnackBarStep SnackBar(Scene scene, SubtitleManager subtitles, bool activate)
    {
        SnackBarStep step = scene.Add<SnackBarStep>("Snack Bar");
        step.subtitleManager = subtitles;
        step.activate = activate;
        return step;
    }

    [Fact]
    public void DialogueShowsEachLineInTurnThenWaitsItsBuffer()
    {
        Scene scene = new Scene();
        scene.Player();
        SubtitleManager subtitles = Subtitles(scene);
        DialogueStep lines = Dialogue(scene, 3f, "One", "Two", "Three");
        // The three lines split totalTime, one second each, and each fades in over about half a
        // second and back out before the next.
        lines.buffer = 0.5f;
        DialogueStep after = Dialogue(scene, 1f, "After", "Later");
        after.waitUntilFinished = false;
        StepManager chain = scene.Chain(SnackBar(scene, subtitles, true), lines, SnackBar(scene, subtitles, false), after);
        scene.Start();
        UILabel text = subtitles.text;

        chain.Play();
        scene.Run(0.1f);
        Assert.Equal("One", text.text);
        // The background fades with the text, at the same alpha.
        Assert.InRange(text.alpha, 0.4f, 0.6f);
        Assert.Equal(text.alpha, subtitles.background.alpha);
        scene.Run(0.4f);
        Assert.Equal(1f, text.alpha);
        scene.Run(0.4f);
        Assert.InRange(text.alpha, 0.4f, 0.6f);
        scene.Run(0.2f);
        Assert.Equal("Two", text.text);
        scene.Run(1f);
        Assert.Equal("Three", text.text);
        scene.Run(1f);
        // The subtitles are off soon after the lines end.
        Assert.False(text.gameObject.activeSelf);
        // The chain end lands near 3.5 seconds, the three seconds of lines plus the 0.5 buffer.
        Assert.InRange(scene.RunToEnd(chain, 3.1f), 3.48f, 3.55f);
        // With waitUntilFinished off, the chain moves past this step while it keeps showing its
        // lines.
        Assert.Equal("After", text.text);
        scene.Run(0.6f);
        // Two lines over one second switch at half a second, and the background stays at 0 during
        // them.
        Assert.Equal("Later", text.text);
        Assert.True(text.alpha > 0.3f);
        Assert.Equal(0f, subtitles.background.alpha);
        scene.Run(0.5f);
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void VoiceClipSetsTheTimeAndPlaysThroughTheDialoguePlayer()
    {
        Scene scene = new Scene();
        scene.Player();
        Subtitles(scene);
        DialogueStep step = Dialogue(scene, 5f, "Hello");
        step.dialogueClip = Clip("voice", 2f);
        StepManager chain = scene.Chain(step);
        scene.Start();

        chain.Play();
        // The voice plays through the object named "Dialogue Player".
        Assert.Equal(1, Heard(step.dialogueClip));
        Assert.True(GameObject.Find("Dialogue Player").audio.isPlaying);
        // The chain ends after the two-second clip, not the five-second totalTime.
        Assert.InRange(scene.RunToEnd(chain), 1.98f, 2.05f);
    }

    [Fact]
    public void SpeakerTurnsAndEmotesWhileThePlayerLooksAtIt()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Subtitles(scene);
        // The speaker at (3, 0, 3) must turn to yaw 225 to face the player at the origin, and the
        // player body must turn to yaw 45 to face it back.
        MythosAnimator speaker = scene.Add<MythosAnimator>("Ann", null, new Vector3(3f, 0f, 3f));
        Animator animator = scene.Add<Animator>("Body", speaker.transform, new Vector3(3f, 0f, 3f));
        scene.Add("LookAt", speaker.transform, new Vector3(3f, 1.6f, 3f));
        DialogueStep step = Dialogue(scene, 1f, "Hello");
        step.speaker = speaker;
        step.emote = EmoteState.Talk;
        step.turnToTarget = rig.camera.transform;
        step.lookAtSpeaker = true;
        step.totalLookAtTime = 1f;
        StepManager chain = scene.Chain(step);
        scene.Start();
        Transform body = rig.player.transform;

        chain.Play();
        scene.Run(0.5f);
        Assert.InRange(speaker.transform.eulerAngles.y, 268f, 272f);
        Assert.InRange(body.eulerAngles.y, 20f, 25f);
        // The emote is still unset halfway through the turn and set once the turn is done.
        Assert.Equal(0, animator.GetInteger("Emote"));
        scene.Run(0.55f);
        Assert.Equal((int)EmoteState.Talk, animator.GetInteger("Emote"));
        Assert.InRange(speaker.transform.eulerAngles.y, 224f, 226f);
        // The turn stays level, with the speaker's up axis still vertical.
        Assert.True(Vector3.Angle(speaker.transform.up, Vector3.up) < 0.1f);
        Assert.InRange(body.eulerAngles.y, 44.9f, 45.1f);
        // The camera tilts up to the LookAt point 1.6 above the speaker's feet while matching the
        // body's yaw.
        Assert.InRange(rig.camera.transform.eulerAngles.x, 349f, 350f);
        Assert.InRange(rig.camera.transform.eulerAngles.y, 44.9f, 45.1f);
        Assert.InRange(scene.RunToEnd(chain, 1.05f), 1.73f, 1.8f);
    }

    // Moves the mouse for one frame.
    static void Mouse(float x, float y)
    {
        // The axes are set for one frame and then zeroed, so later frames carry no mouse motion.
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Engine.Frame(Scene.FrameTime);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
    }

    [Fact]
    public void ClickOnThePointedTargetTakesThat()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Transform cam = rig.camera.transform;
        PointStep step = scene.Add<PointStep>("Point");
        step.origin = scene.Add("Origin", null, new Vector3(0f, 1f, 5f));
        step.target = scene.Add<BoxCollider>("Target", null, new Vector3(0f, 1f, 10f));
        scene.Add<BoxCollider>("Crate", null, new Vector3(3f, 1f, 8f));
        GameObject label = scene.Add("Take That", step.transform);
        step.takeThatLabel = label.AddComponent<UILabel>();
        step.takeThatSound = Clip("take that");
        StepManager chain = scene.Chain(step);
        scene.Start();

        // The body is turned away from the target first, so the following assertions show that
        // Play moves the camera to the origin object.
        rig.player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        chain.Play();
        Assert.True(Vector3.Distance(cam.position, step.origin.transform.position) < 0.001f);
        Mouse(0f, 50f);
        // A mouse Y of 50 tilts the camera 60 degrees from straight ahead.
        Assert.InRange(Vector3.Angle(cam.forward, Vector3.forward), 59.9f, 60.1f);
        Mouse(22.5f, -30f);
        // A click while aimed off the target shows nothing, and the next move brings the aim back
        // so the click shows the label and plays the sound once.
        scene.Press(KeyCode.Mouse0);
        Assert.False(label.activeSelf);
        Mouse(-22.5f, 0f);
        scene.Press(KeyCode.Mouse0);
        Assert.True(label.activeSelf);
        Assert.Equal(1, Heard(step.takeThatSound));
        Assert.InRange(scene.RunToEnd(chain), 0.95f, 1f);
        Assert.False(label.activeSelf);
        // About a second after the hit, the label hides, the chain ends and the cursor is
        // unlocked.
        Assert.False(Screen.lockCursor);
    }

    [Fact]
    public void QuickTimeCountsSpacedPressesThenPutsTheCameraBack()
    {
        Scene scene = new Scene();
        Transform cam = scene.Player().camera.transform;
        QuickTimeStep step = scene.Add<QuickTimeStep>("Quick Time");
        step.numOfKeyPresses = 2;
        step.totalDelayTime = 0.5f;
        step.quickTimeActionKey = KeyCode.E;
        step.quickTimePrompt = scene.Add<GUIPrompt>("Prompt");
        UILabel prompt = scene.Add<UILabel>("Press E", step.quickTimePrompt.transform);
        step.quickTimePrompt.labels = new[] { prompt };
        step.playerShakeCamera = cam.GetComponent<Camera>();
        step.leftCameraRotation = scene.Add("Left").transform;
        step.leftCameraRotation.rotation = Quaternion.Euler(0f, -10f, 0f);
        step.rightCameraRotation = scene.Add("Right").transform;
        step.rightCameraRotation.rotation = Quaternion.Euler(0f, 10f, 0f);
        step.totalShakeTime = 0.4f;
        StepManager chain = scene.Chain(step);
        scene.Start();

        chain.Play();
        scene.Run(0.2f);
        // Two tenths of a second in, the prompt is partway faded in and the camera sits near the
        // left rotation of -10 degrees.
        Assert.InRange(prompt.alpha, 0.15f, 0.25f);
        Assert.InRange(cam.eulerAngles.y, 349.5f, 350.5f);
        scene.Press(KeyCode.E);
        // These two presses land in consecutive frames, and after 0.6 seconds the step is still
        // playing.
        scene.Press(KeyCode.E);
        scene.Run(0.6f);
        Assert.True(chain.playingSteps);
        // One more press completes the count, and the camera settles back to its starting rotation
        // within about half a second.
        scene.Press(KeyCode.E);
        Assert.InRange(scene.RunToEnd(chain), 0.45f, 0.52f);
        Assert.True(Quaternion.Angle(cam.rotation, Quaternion.identity) < 0.01f);
        scene.Run(1.1f);
        // The prompt has faded fully out about a second after the chain ends.
        Assert.Equal(0f, prompt.alpha);
    }
}
