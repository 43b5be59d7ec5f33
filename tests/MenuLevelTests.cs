/*
 * Checks the menu buttons, the loading screen and the end-of-level screen. Each test wires fields
 * in a fresh Scene, fires clicks, key presses or direct method calls, then reads Application's
 * loaded level, quit flag and text fields. The last test writes a small executable script into a
 * uniquely named temporary folder, so that launching the next application can be seen from the
 * file the script creates.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuLevelTests
{
    /// <summary>
    /// whichButton is set before the OnClick message arrives, so each click is a button number
    /// followed by the message.
    /// </summary>
    static void Click(mainMenu button, int whichButton)
    {
        button.whichButton = whichButton;
        button.SendMessage("OnClick");
    }

    [Fact]
    public void MenuButtonsLoadLevelsAndSwapThePanels()
    {
        Scene scene = new Scene();
        mainMenu button = scene.Add<mainMenu>("Button");
        GameObject main = button.mainOnly = scene.Add("Main"), credits = button.creditOnly = scene.Add("Credits");
        button.nextLevel = 3;
        button.waxtablet = "WaxTablet";
        scene.Start();
        // Credits start hidden, so buttons 2 and 3 can be seen swapping which panel is active.
        credits.SetActive(false);
        Click(button, 2);
        Assert.True(credits.activeSelf && !main.activeSelf);
        Click(button, 3);
        Assert.True(main.activeSelf && !credits.activeSelf);
        // Button 5 leaves the checked state alone: main stays active and no level loads. Button 1
        // then loads nextLevel by index, and button 4 loads the level named by waxtablet.
        Click(button, 5);
        Assert.True(main.activeSelf && Application.loadedLevel == 0);
        Click(button, 1);
        Assert.Equal(3, Application.loadedLevel);
        Click(button, 4);
        Assert.Equal("WaxTablet", Application.loadedLevelName);
    }

    static loadNewLevel LoadingScreen(Scene scene)
    {
        scene.Add<AssetStreamerManager>("Streamer").tag = "assManager";
        // The loader sits on the slider object whose sliderValue the test reads as loading
        // progress.
        loadNewLevel loader = scene.Add<UISlider>("Loading").gameObject.AddComponent<loadNewLevel>();
        loader.loadNextLevelLabel = scene.Add<UILabel>("Label");
        loader.blank = new Texture2D(1, 1);
        return loader;
    }

    [Fact]
    public void LoadingFollowsStreamingThenEFadesOut()
    {
        Scene scene = new Scene();
        loadNewLevel loader = LoadingScreen(scene);
        UISlider slider = loader.GetComponent<UISlider>();
        scene.Start();
        Assert.Equal("Press E to play!", loader.loadNextLevelLabel.text);
        Assert.Equal(0f, loader.loadNextLevelLabel.alpha);
        // After one frame the slider shows 0.5. The first E reveals the label without drawing any
        // fade. The second E starts a fade that is about half dark at 1.5 s and has loaded level 2
        // by 3 s.
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(0.5f, slider.sliderValue);
        scene.Press(KeyCode.E);
        Assert.Equal(1f, loader.loadNextLevelLabel.alpha);
        Assert.Empty(GUI.drawn);
        scene.Press(KeyCode.E);
        scene.Run(1.5f);
        Assert.InRange(GUI.drawn[0].color.a, 0.45f, 0.55f);
        Assert.Equal(0, Application.loadedLevel);
        scene.Run(1.5f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void LoadingSetBeforeStartLoadsAtOnce()
    {
        Scene scene = new Scene();
        // Setting isLoadingNextLevel before Start skips the prompt and the fade, so level 2 is
        // already loaded when Start returns.
        LoadingScreen(scene).isLoadingNextLevel = true;
        scene.Start();
        Assert.Equal(2, Application.loadedLevel);
    }

    static EndOfLevel EndScreen(Scene scene, string next)
    {
        GameObject canvas = scene.Add("Canvas");
        EndOfLevel end = canvas.AddComponent<EndOfLevel>();
        end.canvasGroup = canvas.AddComponent<CanvasGroup>();
        end.titleText = scene.Add<Text>("Title");
        end.instructionsText = scene.Add<Text>("Instructions");
        end.openNextApplicationButtonText = scene.Add<Text>("Open Text");
        // The open button sits at (0, −100) and the quit button 200 units to its right. A fadeRate
        // of 2 per second brings the canvas to full alpha in 0.5 s.
        end.openNextApplicationButton = scene.Add<Button>("Open", null, new Vector3(0f, -100f, 0f));
        end.quitButton = scene.Add<Button>("Quit", null, new Vector3(200f, -100f, 0f));
        end.episodeName = "Episode One";
        end.currentLevelName = "Mivolia";
        end.nextApplication = next;
        end.fadeRate = 2f;
        return end;
    }

    [Fact]
    public void EndScreenWithoutNextFadesInAndQuits()
    {
        Scene scene = new Scene();
        EndOfLevel end = EndScreen(scene, "");
        scene.Start();
        Assert.Equal("Episode One complete! Click 'Quit' to exit this application.", end.instructionsText.text);
        // The title is "END OF " followed by the level name in upper case.
        Assert.Equal("END OF MIVOLIA", end.titleText.text);
        // With no next application, the quit button moves into the open button's place and the
        // open button is hidden. Quit becomes clickable only once the canvas alpha reaches 1.
        Assert.Equal(new Vector3(0f, -100f, 0f), end.quitButton.transform.position);
        Assert.False(end.openNextApplicationButton.gameObject.activeSelf);
        Assert.False(end.quitButton.interactable);
        scene.Run(0.5f);
        Assert.Equal(1f, end.canvasGroup.alpha);
        Assert.True(end.quitButton.interactable);
        end.QuitApplication();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void EndScreenOffersNextOrSaysItIsMissing()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each run gets a folder of its
        // own.
        string root = Path.Combine(Path.GetTempPath(), "EndOfLevel" + Guid.NewGuid().ToString("N"));
        string program = Path.Combine(root, "Next", "Next.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(program));
        // When run, the script creates a file named after itself with ".ran" appended, which is
        // the test's only evidence that the program started.
        File.WriteAllText(program, "#!/bin/sh\ntouch \"$0.ran\"\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        try
        {
            Scene scene = new Scene();
            // With dataPath at root/Build/Game_Data, Next/Next.exe lies two directories above it.
            // The Windows platform goes with the ".exe" names the texts are expected to show.
            Application.dataPath = Path.Combine(root, "Build", "Game_Data");
            Application.platform = RuntimePlatform.WindowsPlayer;
            EndOfLevel found = EndScreen(scene, "Next"), missing = EndScreen(scene, "Gone");
            scene.Start();
            Assert.Equal("Open Next.exe", found.openNextApplicationButtonText.text);
            Assert.StartsWith("Gone.exe cannot be found.", missing.instructionsText.text);
            found.OpenNextApplication();
            Assert.True(Application.quitRequested);
            // The program runs in its own process, so the test polls for the marker file for up to
            // 5000 ms instead of checking once.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(program + ".ran"), 5000));
        }
        finally
        {
            // The recursive delete removes the script and its marker even when an assertion has
            // failed.
            Directory.Delete(root, true);
        }
    }
}
