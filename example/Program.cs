/*
 * Builds one level in code, shaped as its scene would be, keeping every root object switched off
 * until everything is wired, then switches them all on. Play then drives frames through
 * Engine.Frame with scripted input. Through Seen it compares what is visible with the previous
 * frame and prints only new lines. The run returns 0 once Application.loadedLevelName becomes the
 * next level's name, or 1 after sixty seconds of unscaled time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part for one small level: builds it as its scene would wire it, runs frames at
/// 60 a second while a scripted player walks up to the fisherman, talks and picks an answer, and
/// prints what the player sees. Exits with 1 when the level does not reach its end.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each call to Engine.Frame is given this step of one sixtieth of a second.
    /// </summary>
    private const float FrameTime = 1f / 60f;
    /// <summary>
    /// Serves both as the scene step's target and as the name Play waits for in
    /// Application.loadedLevelName.
    /// </summary>
    private const string NextLevel = "Mivolia Village";
    /// <summary>
    /// Every parentless object made by Add; they stay switched off until Main turns them all on
    /// together.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    public static int Main()
    {
        // The player, as its prefab wires it.
        GameObject body = Add("Player", null, Vector3.zero);
        // Scripts that find the player with FindWithTag("Player"), as BratChildV2 does, get this
        // object.
        body.tag = "Player";
        body.layer = LayerMask.NameToLayer("Player");
        body.AddComponent<CharacterController>();
        Player player = body.AddComponent<Player>();
        player.motor = Add("Motor", body.transform, Vector3.zero);
        player.motor.AddComponent<CharacterMotor>();
        // Horizontal mouse movement turns the whole body, while the camera's own MouseLook takes
        // only the vertical axis.
        body.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
        GameObject cam = Add("Main Camera", body.transform, new Vector3(0f, 0.8f, 0f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        InteractionCamera interaction = cam.AddComponent<InteractionCamera>();
        interaction.hand = Add("Hand", cam.transform, new Vector3(0.3f, 0.5f, 0.4f)).transform;

        // The interface and the level's managers.
        GameObject promptObject = Add("Main Prompt", null, Vector3.zero);
        promptObject.tag = "MainPrompt";
        GUIPrompt prompt = promptObject.AddComponent<GUIPrompt>();
        // A single label: Play and Seen read labels[0] to tell whether the prompt shows and how
        // far its alpha has risen.
        prompt.labels = new[] { Add("Label", promptObject.transform, Vector3.zero).AddComponent<UILabel>() };
        interaction.mainPrompt = prompt;
        Add("Pause Menu", null, Vector3.zero).AddComponent<PauseMenu>();
        SubtitleManager subtitles = Add("Subtitles", null, Vector3.zero).AddComponent<SubtitleManager>();
        subtitles.text = Add("Label", subtitles.transform, Vector3.zero).AddComponent<UILabel>();
        GameObject dialoguePlayer = Add("Dialogue Player", null, Vector3.zero);
        dialoguePlayer.AddComponent<AudioSource>();
        dialoguePlayer.AddComponent<AudioPlayer>();
        MultipleChoiceButton[] buttons =
        {
            Button("Answer 1", "What happened to the bridge?"),
            Button("Answer 2", "Can you take me across?")
        };

        // The fisherman three steps ahead, and the event he plays when spoken to.
        GameObject fisherman = Add("Fisherman", null, new Vector3(0f, 0f, 3f));
        fisherman.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        NPC npc = fisherman.AddComponent<NPC>();
        npc.prompt = "Talk";
        GameObject talk = Add("Talk", fisherman.transform, fisherman.transform.position);
        StepManager manager = talk.AddComponent<StepManager>();
        npc.events = new[] { manager };
        FadeStep fadeOut = Fade(talk, 1f);
        FadeStep fadeIn = Fade(talk, 0f);
        DialogueStep greeting = Dialogue(talk, 5f,
            "Fisherman: A traveller, here? The tide brings few of those.",
            "Fisherman: Since the bridge fell, nobody crosses to Mivolia.");
        MultipleChoiceStep question = talk.AddComponent<MultipleChoiceStep>();
        question.choiceButtons = buttons;
        // Answers are matched by index, so choiceSteps[i] belongs to choiceButtons[i].
        question.choiceSteps = new Step[]
        {
            Dialogue(talk, 3f, "Fisherman: The winter storm took it, and the village with it, near enough."),
            Dialogue(talk, 3f, "Fisherman: Get in the boat, then. Mind the nets.")
        };
        SceneStep sceneStep = talk.AddComponent<SceneStep>();
        sceneStep.nextScene = NextLevel;
        // The event runs fadeOut, fadeIn, greeting and question, then the chosen answer's line;
        // both answers end in sceneStep.
        manager.initialStep = fadeOut;
        fadeOut.nextStep = fadeIn;
        fadeIn.nextStep = greeting;
        greeting.nextStep = question;
        question.choiceSteps[0].nextStep = sceneStep;
        question.choiceSteps[1].nextStep = sceneStep;

        // The level loads: every root is switched on, and Awake and OnEnable run.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        return Play(prompt, subtitles, buttons);
    }

    /// <summary>
    /// Runs the frames for at most a minute. The player walks until a prompt shows, presses E once it
    /// is fully there, and clicks the second answer a second after the answers show.
    /// </summary>
    private static int Play(GUIPrompt prompt, SubtitleManager subtitles, MultipleChoiceButton[] buttons)
    {
        // Lines seen after the previous frame; a line is printed only when it was absent there.
        List<string> seen = new List<string>();
        // Below zero means answer 2 has not shown yet; otherwise it holds the Time.time when it
        // first showed.
        float answersShown = -1f;
        Say("The player walks forward.");
        Input.SetAxis("Vertical", 1f);
        while (Time.unscaledTime < 60f)
        {
            Engine.Frame(FrameTime);
            List<string> now = Seen(prompt, subtitles, buttons);
            foreach (string line in now)
            {
                if (!seen.Contains(line))
                {
                    Say(line);
                }
            }
            // Replacing the list rather than adding to it means a line that vanishes and comes
            // back is printed again.
            seen = now;
            // Checked after printing, so the "Level loaded" line appears before Main returns 0.
            if (Application.loadedLevelName == NextLevel)
            {
                return 0;
            }

            // E pressed on one frame is released on the next, so each press is a one-frame tap.
            if (Input.GetKey(KeyCode.E))
            {
                Input.Release(KeyCode.E);
            }
            // The player stops as soon as the prompt starts to show. It presses E only from a
            // standstill, once the prompt's alpha reaches 1 and no event is playing. Stopping and
            // pressing are exclusive branches, so they fall on different frames.
            if (Input.GetAxis("Vertical") > 0f && prompt.labels[0].alpha > 0f)
            {
                Input.SetAxis("Vertical", 0f);
                Say("The player stops.");
            }
            else if (Input.GetAxis("Vertical") == 0f && prompt.labels[0].alpha >= 1f && !StepManager.IsPlaying)
            {
                Input.Press(KeyCode.E);
                Say("The player presses E.");
            }
            // The first frame with answer 2 active only records the time; the click comes on a
            // frame at least one second later.
            if (buttons[1].gameObject.activeSelf && answersShown < 0f)
            {
                answersShown = Time.time;
            }
            else if (buttons[1].gameObject.activeSelf && Time.time - answersShown >= 1f)
            {
                Say("The player clicks answer 2.");
                // SendMessage runs OnClick on each script of the button's object that has one.
                buttons[1].gameObject.SendMessage("OnClick");
            }
        }
        Console.Error.WriteLine("The level did not reach its end.");
        return 1;
    }

    // What the player sees after a frame, one line for each thing.
    private static List<string> Seen(GUIPrompt prompt, SubtitleManager subtitles, MultipleChoiceButton[] buttons)
    {
        List<string> seen = new List<string>();
        foreach (GUIDrawing drawing in GUI.drawn)
        {
            // Any texture drawn this frame at full alpha counts, so a fade still below 1 is not
            // reported as black.
            if (drawing.texture != null && drawing.color.a >= 1f)
            {
                seen.Add("The screen is black.");
            }
        }
        if (prompt.labels[0].alpha > 0f)
        {
            seen.Add("Prompt: [E] " + prompt.labels[0].text);
        }
        if (subtitles.text.gameObject.activeInHierarchy)
        {
            seen.Add("Subtitle: " + subtitles.text.text);
        }
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeInHierarchy)
            {
                seen.Add("Answer " + (i + 1) + ": " + buttons[i].GetComponentInChildren<UILabel>().text);
            }
        }
        // The line is added only once a level name is set.
        if (Application.loadedLevelName != null)
        {
            seen.Add("Level loaded: " + Application.loadedLevelName);
        }
        return seen;
    }

    private static void Say(string line)
    {
        // The time is right-aligned in six characters with two decimals, so 1.5 prints as "
        // 1.50s".
        Console.WriteLine("{0,6:0.00}s  {1}", Time.time, line);
    }

    // A new object; a root stays switched off until the level starts.
    private static GameObject Add(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent;
        }
        // Set after parenting, so the position is in world space: Talk lands on the fisherman at
        // zero local offset.
        go.transform.position = position;
        return go;
    }

    private static MultipleChoiceButton Button(string name, string answer)
    {
        // Answer buttons are roots too, so they are switched on with the rest of the level.
        GameObject go = Add(name, null, Vector3.zero);
        go.AddComponent<UISprite>();
        // Seen reads this child label back to print the answer.
        Add("Label", go.transform, Vector3.zero).AddComponent<UILabel>().text = answer;
        return go.AddComponent<MultipleChoiceButton>();
    }

    private static FadeStep Fade(GameObject owner, float target)
    {
        FadeStep step = owner.AddComponent<FadeStep>();
        step.targetFade = target;
        step.fadeTime = 0.5f;
        step.waitUntilFaded = true;
        return step;
    }

    private static DialogueStep Dialogue(GameObject owner, float totalTime, params string[] lines)
    {
        DialogueStep step = owner.AddComponent<DialogueStep>();
        step.text = lines;
        step.totalTime = totalTime;
        step.buffer = 0.5f;
        return step;
    }
}
