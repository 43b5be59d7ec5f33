/*
 * Drives the inspection view, its tutorial, the WASD intro screen and the wheel zoom inside a
 * simulated scene. Each test presses keys, sets input axes and runs time, then checks alphas,
 * texts, outline colours, GUI draws and played sounds. Every test builds a fresh Scene and wires
 * component fields before scene.Start, so all setup is in place before the first frame. The
 * helpers all work on that scene: MakeDisplay puts the display on the rig's camera, Item adds
 * objects for it to highlight, Overlay reads the latest overlay draw and Look turns the camera for
 * one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InspectionTests
{
    /// <summary>
    /// Both clips are created once and shared, so the lists of played sounds can be compared
    /// against them by reference.
    /// </summary>
    static readonly AudioClip Activate = AudioClip.Create("activate", 100, 1, 100, false);
    static readonly AudioClip Highlight = AudioClip.Create("highlight", 100, 1, 100, false);

    // The display on the main camera, with the NGUI panel objects it finds by name.
    static InspectionDisplay MakeDisplay(Scene scene, PlayerRig rig)
    {
        InspectionDisplay display = rig.camera.gameObject.AddComponent<InspectionDisplay>();
        // Tab toggles the view, E opens the text of the item under the ray and Q closes it; the
        // tests press only these keys.
        display.visionKey = KeyCode.Tab;
        display.investigateKey = KeyCode.E;
        display.closeKey = KeyCode.Q;
        display.activateSound = Activate;
        display.highlightSound = Highlight;
        // With half-second fades, the checks taken 0.2 s plus a frame after a fade starts expect
        // about half alpha, which is why they use ranges such as 0.4 to 0.6.
        display.fadeDuration = 0.5f;
        display.enableScrollTutorial = true;
        display.blank = new Texture2D(1, 1);
        // The background's 0.7 and the bar's 0.9 are the alphas these panels fade up to, so their
        // half-way checks are the title's 0.4 to 0.6 scaled to 0.28 to 0.42 and 0.36 to 0.54.
        scene.Add<UISlicedSprite>("Context Background").alpha = 0.7f;
        scene.Add<UILabel>("Context Title");
        scene.Add<UILabel>("Context Text");
        UIDraggablePanel panel = scene.Add<UIDraggablePanel>("Draggable Panel");
        panel.verticalScrollBar = scene.Add<UIScrollBar>("Scroll Bar", panel.transform);
        panel.verticalScrollBar.alpha = 0.9f;
        scene.Add<UISprite>("Scroll Tutorial Graphic");
        return display;
    }

    /// <summary>
    /// Each item gets a collider for the view's ray, a red material whose restoration is checked
    /// once the view ends, an outline component, and a title and text built from its name, so
    /// "Vase" reads "Vase is old.".
    /// </summary>
    static InspectionItem Item(Scene scene, string name, Vector3 position)
    {
        GameObject go = scene.Add(name, null, position);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Renderer>().sharedMaterial.color = Color.red;
        go.AddComponent<OutlineHighlight>();
        InspectionItem item = go.AddComponent<InspectionItem>();
        item.title = name;
        item.text = name + " is old.";
        return item;
    }

    static float Overlay(InspectionDisplay display)
    {
        // Taking the last draw of the blank texture gives the overlay as drawn in the latest
        // frame; Last throws if that texture has not been drawn yet.
        return GUI.drawn.Last(d => d.texture == display.blank).color.a;
    }

    static void Look(PlayerRig rig, float yaw)
    {
        // Running one frame after the turn lets the outline colours checked next reflect the new
        // yaw.
        rig.camera.transform.localEulerAngles = new Vector3(0f, yaw, 0f);
        Engine.Frame(Scene.FrameTime);
    }

    static void Send(GameObject chain, InspectionModeTutorial target, string message)
    {
        // Each call adds one more step component, and the tutorial chain depends on
        // GetComponents<Step>() returning them in the order they were added.
        SendMessageStep step = chain.AddComponent<SendMessageStep>();
        step.messageTarget = target.gameObject;
        step.message = message;
    }

    [Fact]
    public void ViewHighlightsItemUnderRayShowsItsTextScrollsAndCloses()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        InspectionDisplay display = MakeDisplay(scene, rig);
        // From the origin the vase lies straight ahead at yaw 0, the chest at yaw 45 (atan of 5
        // over 5) and the wall at yaw −45, so Look can aim at each in turn.
        InspectionItem vase = Item(scene, "Vase", new Vector3(0f, 0.8f, 5f));
        InspectionItem chest = Item(scene, "Chest", new Vector3(5f, 0.8f, 5f));
        scene.Add("Wall", null, new Vector3(-5f, 0.8f, 5f)).AddComponent<BoxCollider>();
        scene.Start();
        UIScrollBar bar = display.dragPanel.verticalScrollBar;
        // A bar size below 1 leaves the text room to scroll, so the wheel can drive scrollValue
        // all the way to 1.
        bar.barSize = 0.5f;
        Assert.Equal(0f, Overlay(display));

        scene.Press(KeyCode.Tab);
        // Switching on over the vase plays Activate and then Highlight. The item under the ray
        // gets Unity's yellow (1, 0.92, 0.016) and the other item cyan, both at 0.1 alpha.
        Assert.Equal(new[] { Activate, Highlight }, AudioSource.played);
        Material vaseLook = vase.renderer.material, chestLook = chest.renderer.material;
        Assert.Equal("Outlined/Specular Outline", vaseLook.shader.name);
        Assert.Equal(new Color(1f, 0.92f, 0.016f, 0.1f), vaseLook.GetColor("_OutlineColor"));
        Assert.Equal(new Color(0f, 1f, 1f, 0.1f), chestLook.GetColor("_OutlineColor"));
        scene.Run(0.3f);
        // After 0.3 s the overlay has settled at 0.15 and no further sound has played.
        Assert.Equal(0.15f, Overlay(display), 3);
        Assert.Equal(2, AudioSource.played.Count);

        scene.Press(KeyCode.E);
        scene.Run(0.2f);
        UILabel title = display.title;
        Assert.Equal("Vase", title.text);
        Assert.Equal("Vase is old.", display.text.text);
        Assert.InRange(title.alpha, 0.4f, 0.6f);
        Assert.InRange(display.background.alpha, 0.28f, 0.42f);
        Assert.InRange(bar.alpha, 0.36f, 0.54f);
        Assert.True(display.scrollTutorial.alpha > 0f);
        // Holding the wheel at −1 for 0.3 s scrolls to the end of the text. The scroll hint that
        // appeared with the text is gone 0.5 s later.
        Input.SetAxis("Mouse ScrollWheel", -1f);
        scene.Run(0.3f);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Assert.Equal(1f, title.alpha);
        Assert.Equal(1f, bar.scrollValue);
        scene.Run(0.5f);
        Assert.Equal(0f, display.scrollTutorial.alpha);

        // Turning to the chest moves the yellow outline onto it and plays one more Highlight,
        // bringing the count to three.
        Look(rig, 45f);
        Assert.Equal(new Color(1f, 0.92f, 0.016f, 0.1f), chestLook.GetColor("_OutlineColor"));
        Assert.Equal(new Color(0f, 1f, 1f, 0.1f), vaseLook.GetColor("_OutlineColor"));
        Assert.Equal(3, AudioSource.played.Count);
        // Pressing Q while the chest is under the ray leaves the text up. Only the second Q, with
        // the wall under the ray, fades the title to 0 and empties it.
        scene.Press(KeyCode.Q);
        scene.Run(0.6f);
        Assert.Equal(1f, title.alpha);
        Look(rig, 180f);
        Assert.Equal(new Color(0f, 1f, 1f, 0.1f), chestLook.GetColor("_OutlineColor"));
        Look(rig, -45f);
        scene.Press(KeyCode.Q);
        scene.Run(0.6f);
        Assert.Equal(0f, title.alpha);
        Assert.Equal("", title.text);

        // Switching off puts the same material instance back to the Diffuse shader and red, and
        // the overlay fades to 0.
        scene.Press(KeyCode.Tab);
        Assert.Equal("Diffuse", vaseLook.shader.name);
        Assert.Equal(Color.red, vaseLook.color);
        scene.Run(0.3f);
        Assert.Equal(0f, Overlay(display));

        // Switched off and on again over the vase, the view highlights it afresh.
        Look(rig, 0f);
        // Counting from here isolates three presses: on, then off, then on. Switching off plays
        // Activate alone, while each switch-on over the vase plays Activate then Highlight.
        int before = AudioSource.played.Count;
        scene.Press(KeyCode.Tab);
        scene.Press(KeyCode.Tab);
        scene.Press(KeyCode.Tab);
        Assert.Equal(new[] { Activate, Highlight, Activate, Activate, Highlight }, AudioSource.played.Skip(before));
    }

    [Fact]
    public void ChainClosesTheViewAndHoldsItsKeyTillItEnds()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        InspectionDisplay display = MakeDisplay(scene, rig);
        // A zero fade makes every switch instant, so overlay values can be read straight after a
        // key press.
        display.fadeDuration = 0f;
        WaitStep wait = scene.Add<WaitStep>("Chain");
        wait.totalTime = 1f;
        StepManager manager = scene.Chain(wait);
        scene.Start();
        scene.Press(KeyCode.Tab);
        scene.Run(0.3f);
        Assert.Equal(0f, display.title.alpha);

        // While the 1 s wait chain runs, the view is closed and a Tab pressed 0.3 s in is ignored.
        // Once the chain has ended, Tab switches the view on again at once, with overlay alpha
        // above 0.9.
        manager.Play();
        scene.Run(0.3f);
        Assert.Equal(0f, Overlay(display));
        scene.Press(KeyCode.Tab);
        Assert.Equal(0f, Overlay(display));
        scene.Run(0.7f);
        scene.Press(KeyCode.Tab);
        Assert.True(Overlay(display) > 0.9f);
    }

    [Fact]
    public void TutorialStepsShowTextsWithTheirIconSwitchTheViewAndEndOnTab()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        InspectionDisplay display = MakeDisplay(scene, rig);
        InspectionModeTutorial tutorial = scene.Add<InspectionModeTutorial>("Tutorial");
        UILabel text1 = tutorial.text1 = scene.Add<UILabel>("Text 1", tutorial.transform);
        UILabel text2 = tutorial.text2 = scene.Add<UILabel>("Text 2", tutorial.transform);
        UISprite icon1 = tutorial.icon1 = scene.Add<UISprite>("Tab Icon", tutorial.transform);
        UISprite icon2 = tutorial.icon2 = scene.Add<UISprite>("E Icon", tutorial.transform);
        tutorial.fadeDuration = 0.5f;
        tutorial.tutorialOneText1 = "Tab";
        tutorial.tutorialTwoText1 = "E";
        tutorial.tutorialTwoText2 = "to read";
        tutorial.tutorialThreeText1 = "Tab";
        tutorial.tutorialThreeText2 = "to leave";
        // Timeline of the chain: TutorialOne at 0 s, TutorialTwo together with the view switching
        // on at 1 s, TutorialThree at 2 s, and the view switching off at 3 s.
        GameObject chain = scene.Add("Chain");
        Send(chain, tutorial, "TutorialOne");
        chain.AddComponent<WaitStep>().totalTime = 1f;
        Send(chain, tutorial, "TutorialTwo");
        Send(chain, tutorial, "ActivateInspectionMode");
        chain.AddComponent<WaitStep>().totalTime = 1f;
        Send(chain, tutorial, "TutorialThree");
        chain.AddComponent<WaitStep>().totalTime = 1f;
        Send(chain, tutorial, "DeactivateInspectionMode");
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();

        manager.Play();
        // At 0.25 s into a 0.5 s fade, the text and the Tab icon sit at about half alpha, while
        // the E icon stays at 0.
        scene.Run(0.25f);
        Assert.Equal("Tab", text1.text + text2.text);
        Assert.InRange(text2.alpha, 0.4f, 0.6f);
        Assert.InRange(icon1.alpha, 0.4f, 0.6f);
        Assert.Equal(0f, icon2.alpha);
        // At 1.35 s the second text pair and the E icon are fully shown, the Tab icon is hidden,
        // and ActivateInspectionMode has brought the overlay to 0.15.
        scene.Run(1.1f);
        Assert.Equal("Eto read", text1.text + text2.text);
        Assert.Equal(1f, text1.alpha);
        Assert.Equal(0f, icon1.alpha);
        Assert.Equal(1f, icon2.alpha);
        Assert.Equal(0.15f, Overlay(display), 3);
        scene.Run(1f);
        Assert.Equal("Tabto leave", text1.text + text2.text);
        Assert.Equal(1f, icon1.alpha);
        Assert.Equal(0f, icon2.alpha);
        // At 3.35 s the chain has finished and DeactivateInspectionMode has taken the overlay back
        // to 0.
        scene.Run(1f);
        Assert.False(StepManager.IsPlaying);
        Assert.Equal(0f, Overlay(display));

        // Tab then ends the tutorial, and the last text and its icon fade to 0 within the 0.5 s
        // fade.
        scene.Press(KeyCode.Tab);
        scene.Run(0.5f);
        Assert.Equal(0f, text1.alpha);
        Assert.Equal(0f, icon1.alpha);
    }

    [Fact]
    public void WASDScreenFadesInFromBlackAndIconsShowWhilePlayerInside()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        // The trigger box is 1 unit across at x = 10, away from the player at the origin, so the
        // icons start hidden.
        WASDTutorial wasd = scene.Box<WASDTutorial>(new Vector3(10f, 0f, 0f), 1f, true);
        wasd.icon1 = scene.Add<UISprite>("W Icon");
        wasd.icon2 = scene.Add<UISprite>("S Icon");
        wasd.fadeDuration = 0.5f;
        wasd.blank = new Texture2D(1, 1);
        scene.Start();
        // Start draws a single black screen. It is about half faded at 2 s, and by 4.1 s nothing
        // is drawn at all.
        Assert.Equal(Color.black.r, GUI.drawn.Single().color.r);
        scene.Run(2f);
        Assert.InRange(GUI.drawn.Single().color.a, 0.48f, 0.52f);
        scene.Run(2.1f);
        Assert.Empty(GUI.drawn);

        // Standing in the box fades the icons in over 0.5 s, about half at 0.25 s and full by 0.55
        // s. Leaving fades them back to 0 within 0.55 s.
        rig.player.transform.position = wasd.transform.position;
        scene.Run(0.25f);
        Assert.InRange(wasd.icon1.alpha, 0.4f, 0.6f);
        scene.Run(0.3f);
        Assert.Equal(1f, wasd.icon2.alpha);
        rig.player.transform.position = Vector3.zero;
        scene.Run(0.55f);
        Assert.Equal(0f, wasd.icon1.alpha);
    }

    [Fact]
    public void ScrollWheelZoomsAStepPerFrameWithinLimits()
    {
        Scene scene = new Scene();
        Loading zoom = scene.Add<Loading>("Map");
        zoom.minZoom = 0.5f;
        zoom.maxZoom = 2f;
        scene.Start();
        Input.SetAxis("Mouse ScrollWheel", -1f);
        // One frame with the wheel at −1 takes the uniform scale from 1 to 0.9, a step of 0.1.
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(0.9f, zoom.transform.localScale.y, 4);
        float least = 1f;
        // The callback records the smallest x scale it sees, and its comparison with 0 never
        // holds. A least value of exactly 0.5 shows the scale never went below minZoom on the way
        // down.
        scene.Run(1f, () => (least = Mathf.Min(least, zoom.transform.localScale.x)) < 0f);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), zoom.transform.localScale);
        Assert.Equal(0.5f, least, 4);
        Input.SetAxis("Mouse ScrollWheel", 1f);
        // From the 0.5 floor, one frame at +1 gives 0.6, and one more second of scrolling reaches
        // the maxZoom of 2 (14 further steps) and stays there.
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(0.6f, zoom.transform.localScale.z, 4);
        scene.Run(1f);
        Assert.Equal(new Vector3(2f, 2f, 2f), zoom.transform.localScale);
    }
}
