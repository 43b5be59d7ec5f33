using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuLevelTests
{
    [Fact]
    public void MenuButtonsLoadLevelsAndSwapThePanels()
    {
        Scene scene = new Scene();
        GameObject main = scene.Add("Main"), credits = scene.Add("Credits");
        mainMenu[] buttons = new mainMenu[6];
        for (int i = 1; i < 6; i++)
        {
            buttons[i] = scene.Add<mainMenu>("Button " + i);
            buttons[i].whichButton = i;
            buttons[i].mainOnly = main;
            buttons[i].creditOnly = credits;
            buttons[i].nextLevel = 3;
            buttons[i].waxtablet = "WaxTablet";
        }
        scene.Start();
        credits.SetActive(false);
        buttons[2].SendMessage("OnClick");
        Assert.True(credits.activeSelf && !main.activeSelf);
        buttons[3].SendMessage("OnClick");
        Assert.True(main.activeSelf && !credits.activeSelf);
        buttons[5].SendMessage("OnClick");
        Assert.True(main.activeSelf && !credits.activeSelf && Application.loadedLevel == 0 && Application.loadedLevelName == null);
        buttons[1].SendMessage("OnClick");
        Assert.Equal(3, Application.loadedLevel);
        buttons[4].SendMessage("OnClick");
        Assert.Equal("WaxTablet", Application.loadedLevelName);
    }

    static loadNewLevel LoadingScreen(Scene scene)
    {
        scene.Add<AssetStreamerManager>("Streamer").tag = "assManager";
        loadNewLevel loader = scene.Add<UISlider>("Loading").gameObject.AddComponent<loadNewLevel>();
        loader.loadNextLevelLabel = scene.Add<UILabel>("Label");
        loader.blank = new Texture2D(1, 1);
        return loader;
    }

    [Fact]
    public void LoadingScreenFollowsStreamingThenEFadesToTheNextLevel()
    {
        Scene scene = new Scene();
        loadNewLevel loader = LoadingScreen(scene);
        UISlider slider = loader.GetComponent<UISlider>();
        scene.Start();
        Assert.Equal(0.25f, slider.sliderValue);
        Assert.Equal("Press E to play!", loader.loadNextLevelLabel.text);
        Assert.Equal(0f, loader.loadNextLevelLabel.alpha);
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(0.5f, slider.sliderValue);
        scene.Press(KeyCode.E);
        Assert.Equal(1f, loader.loadNextLevelLabel.alpha);
        Assert.Empty(GUI.drawn);
        scene.Press(KeyCode.E);
        scene.Run(1.5f);
        Assert.Equal(loader.blank, GUI.drawn[0].texture);
        Assert.InRange(GUI.drawn[0].color.a, 0.45f, 0.55f);
        Assert.Equal(0, Application.loadedLevel);
        scene.Run(1.5f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void LoadingScreenSetToLoadBeforeStartLoadsAtOnce()
    {
        Scene scene = new Scene();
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
        end.openNextApplicationButton = scene.Add<Button>("Open", null, new Vector3(0f, -100f, 0f));
        end.quitButton = scene.Add<Button>("Quit", null, new Vector3(200f, -100f, 0f));
        end.episodeName = "Episode One";
        end.currentLevelName = "Mivolia";
        end.nextApplication = next;
        end.fadeRate = 2f;
        return end;
    }

    [Fact]
    public void EndScreenWithNoNextApplicationFadesInAndQuits()
    {
        Scene scene = new Scene();
        EndOfLevel end = EndScreen(scene, "");
        scene.Start();
        Assert.Equal("Episode One complete! Click 'Quit' to exit this application.", end.instructionsText.text);
        Assert.Equal("END OF MIVOLIA", end.titleText.text);
        Assert.Equal(new Vector3(0f, -100f, 0f), end.quitButton.transform.position);
        Assert.False(end.openNextApplicationButton.gameObject.activeSelf);
        Assert.False(end.quitButton.interactable);
        scene.Run(0.4f);
        Assert.InRange(end.canvasGroup.alpha, 0.8f, 0.85f);
        Assert.False(end.quitButton.interactable);
        scene.Run(0.1f);
        Assert.Equal(1f, end.canvasGroup.alpha);
        Assert.True(end.quitButton.interactable);
        end.QuitApplication();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void EndScreenOffersTheNextApplicationBesideTheBuildOrSaysItIsMissing()
    {
        string root = Path.Combine(Path.GetTempPath(), "EndOfLevel" + Guid.NewGuid().ToString("N"));
        string program = Path.Combine(root, "Next", "Next.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(program));
        File.WriteAllText(program, "#!/bin/sh\ntouch \"$0.ran\"\n");
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        try
        {
            Scene scene = new Scene();
            Application.dataPath = Path.Combine(root, "Build", "Game_Data");
            Application.platform = RuntimePlatform.WindowsPlayer;
            EndOfLevel end = EndScreen(scene, "Next");
            scene.Start();
            Assert.Equal("Continue to next level in the episode by clicking 'Open Next.exe'.", end.instructionsText.text);
            Assert.Equal("Open Next.exe", end.openNextApplicationButtonText.text);
            Assert.True(end.openNextApplicationButton.gameObject.activeSelf);
            end.OpenNextApplication();
            Assert.True(Application.quitRequested);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(program + ".ran"), 5000));

            scene = new Scene();
            Application.dataPath = Path.Combine(root, "Build", "Game_Data");
            Application.platform = RuntimePlatform.OSXPlayer;
            end = EndScreen(scene, "Next");
            scene.Start();
            Assert.StartsWith("Next.app cannot be found.", end.instructionsText.text);
            Assert.False(end.openNextApplicationButton.gameObject.activeSelf);
            Assert.Equal(new Vector3(0f, -100f, 0f), end.quitButton.transform.position);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
