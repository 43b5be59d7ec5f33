/*
 * Checks the free-response tablet end to end. Tablet wires a FreeResponseManager, the test opens
 * it, then types the identification and answers through simulated mouse and keyboard input. It
 * moves between pages with Flip and submits over HTTP to a local AnswersServer, which writes a
 * JSON line to a temp file. Click asserts that the button is shown and its collider enabled before
 * sending the message, so every press also checks that the button can be pressed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

public class FreeResponseTests
{
    [Fact]
    public void TheFormTypedOnTheTabletReachesTheAnswersServer()
    {
        // A fresh temp file is used for each run and deleted after the stored line has been
        // checked.
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jsonl");
        // Binding to port 0 lets the OS pick a free loopback port. The probe is stopped again so
        // the answers server can listen there.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (AnswersServer.Start(port, file))
        {
            Scene scene = new Scene();
            FreeResponseManager manager = Tablet(scene);
            manager.serverURL = "http://127.0.0.1:" + port + "/addAnswers.php";
            UIButton next = manager.nextPageButton, previous = manager.previousPageButton, submit = manager.submitButton;
            scene.Start();
            // At 0.3 s the tablet is still opening: it is rotated and scaled between 0.6 and 1.9.
            // By 1.3 s it sits at scale 2 with the prompt fully shown.
            scene.Run(0.3f);
            Assert.NotEqual(Quaternion.identity, manager.tablet.transform.rotation);
            Assert.InRange(manager.tablet.transform.localScale.x, 0.6f, 1.9f);
            Assert.False(next.gameObject.activeSelf);
            scene.Run(1f);
            Assert.Equal(Vector3.one * 2f, manager.tablet.transform.localScale);
            Assert.Equal(1f, manager.identificationPrompt.alpha);

            // Clicks at GUI heights 275, 325 and 375 fill the name, ID and email fields. The drawn
            // texts are then the three captions followed by the three typed values.
            Type(275f, "Ada Lovelace");
            Type(325f, "S-1815");
            Type(375f, "ada@example.org");
            Assert.Equal(new[] { "Name", "Student ID", "Email", "Ada Lovelace", "S-1815", "ada@example.org" }, GUI.drawn.Select(d => d.text));
            // Next opens the first question, and Submit stays hidden until the last page.
            Flip(scene, manager, next, "NextPage", "Who?");
            Assert.False(submit.gameObject.activeSelf);
            Input.inputString = "Herself";
            Engine.Frame(Scene.FrameTime);
            Flip(scene, manager, next, "NextPage", "Why?");
            Input.inputString = "To count";
            Engine.Frame(Scene.FrameTime);
            // Going back to Who? shows Herself again, so each page keeps its answer.
            Flip(scene, manager, previous, "PreviousPage", "Who?");
            Assert.Contains("Herself", GUI.drawn.Select(d => d.text));
            Flip(scene, manager, next, "NextPage", "Why?");
            Flip(scene, manager, next, "NextPage", "How?");
            // On the third and last question, Next is hidden.
            Assert.False(next.gameObject.activeSelf);
            Input.inputString = "By engine";
            Engine.Frame(Scene.FrameTime);

            Click(manager, submit, "Submit");
            Assert.True(manager.submissionLabel.gameObject.activeSelf);
            // Cancel hides both the confirmation label and Confirm.
            Click(manager, manager.cancelSubmissionButton, "CancelSubmission");
            Assert.False(manager.submissionLabel.gameObject.activeSelf);
            Assert.False(manager.confirmSubmissionButton.gameObject.activeSelf);
            Click(manager, submit, "Submit");
            // A server that cannot be reached is reported, and Confirm comes back to try again.
            string live = manager.serverURL;
            manager.serverURL = "http://127.0.0.1:1/addAnswers.php";
            Click(manager, manager.confirmSubmissionButton, "ConfirmSubmission");
            // Polls for up to 500 frames, sleeping 10 ms each time, until the failed request
            // brings Cancel back.
            for (int i = 0; i < 500 && !manager.cancelSubmissionButton.gameObject.activeSelf; i++)
            {
                Engine.Frame(Scene.FrameTime);
                Thread.Sleep(10);
            }
            Assert.StartsWith("Your answers could not be submitted.", manager.submissionLabel.text);
            manager.serverURL = live;
            Click(manager, manager.confirmSubmissionButton, "ConfirmSubmission");
            // With the live URL, the success text is shown immediately after Confirm and Confirm
            // is hidden.
            Assert.StartsWith("Your answers have been submitted.", manager.submissionLabel.text);
            Assert.False(manager.confirmSubmissionButton.gameObject.activeSelf);
            // Waits until the server has written a complete line ending in a newline.
            for (int i = 0; i < 500 && !(File.Exists(file) && File.ReadAllText(file).EndsWith("\n")); i++)
            {
                Engine.Frame(Scene.FrameTime);
                Thread.Sleep(10);
            }
        }
        // Exactly one JSON line is stored. In Fields order it holds the three identification
        // values, level id 4, the three questions and then the three answers.
        Dictionary<string, string> stored = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllLines(file).Single());
        File.Delete(file);
        string[] expected = { "Ada Lovelace", "S-1815", "ada@example.org", "4", "Who?", "Why?", "How?", "Herself", "To count", "By engine" };
        Assert.Equal(expected, AnswersServer.Fields.Select(f => stored[f]));
        // The identification is also saved in PlayerPrefs, and level 4 is marked completed.
        Assert.Equal("Ada Lovelace", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("S-1815", PlayerPrefs.GetString("PlayerID"));
        Assert.Equal("ada@example.org", PlayerPrefs.GetString("PlayerEmail"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted_4"));
    }

    [Fact]
    public void BackFromTheFirstQuestionReopensTheIdentification()
    {
        Scene scene = new Scene();
        FreeResponseManager manager = Tablet(scene);
        scene.Start();
        // The 1.3 s run matches the time after which the first test finds the tablet fully open.
        scene.Run(1.3f);
        Flip(scene, manager, manager.nextPageButton, "NextPage", "Who?");
        Click(manager, manager.previousPageButton, "PreviousPage");
        scene.Run(1f);
        // Going back from the first question returns to identification with three empty fields,
        // Next shown and Previous hidden.
        Assert.Equal(new[] { "Name", "Student ID", "Email", "", "", "" }, GUI.drawn.Select(d => d.text));
        Assert.Equal(1f, manager.identificationPrompt.alpha);
        Assert.True(manager.nextPageButton.gameObject.activeSelf);
        Assert.False(manager.previousPageButton.gameObject.activeSelf);
    }

    // The questions screen as its scene wires it: tablet, labels, buttons with sprite and label, confirmation.
    private static FreeResponseManager Tablet(Scene scene)
    {
        FreeResponseManager manager = scene.Add<FreeResponseManager>("Free Response");
        manager.levelid = 4;
        manager.questions = new[] { "Who?", "Why?", "How?" };
        manager.answers = new[] { "", "", "" };
        manager.tablet = scene.Add("Tablet");
        // With two rotations, rotateDuration 0.5 and scales 0.5 to 2, the tablet is open by 1.3 s.
        // Flips take 0.4 s and text fades take 0.2 s.
        manager.openTabletRotationsCount = 2;
        manager.rotateDuration = 0.5f;
        manager.rotateSmallTabletScale = manager.flipSmallTabletScale = 0.5f;
        manager.rotateLargeTabletScale = manager.flipLargeTabletScale = 2f;
        manager.flipDuration = 0.4f;
        manager.textFadeTime = 0.2f;
        manager.nameWidth = manager.idWidth = manager.emailWidth = manager.answerWidth = 300f;
        manager.nameLength = manager.idLength = manager.emailLength = manager.answerLength = 30f;
        manager.nameYOffset = -100f;
        manager.idYOffset = -50f;
        manager.identificationPrompt = scene.Add<UILabel>("Identification Prompt");
        manager.questionField = scene.Add<UILabel>("Question");
        manager.previousPageButton = Button(scene, "Previous");
        manager.nextPageButton = Button(scene, "Next");
        manager.submitButton = Button(scene, "Submit");
        manager.submissionBackground = scene.Add<UISlicedSprite>("Submission Background");
        manager.submissionLabel = scene.Add<UILabel>("Submission Label");
        manager.confirmSubmissionButton = Button(scene, "Confirm");
        manager.cancelSubmissionButton = Button(scene, "Cancel");
        return manager;
    }

    private static UIButton Button(Scene scene, string name)
    {
        UIButton button = scene.Add<UIButton>(name);
        // This collider is the one Click requires to be enabled.
        button.gameObject.AddComponent<BoxCollider>();
        scene.Add<UISlicedSprite>("Background", button.transform);
        scene.Add<UILabel>("Label", button.transform).text = name;
        return button;
    }

    // A click on a shown button: the kit sends the button's message to the manager.
    private static void Click(FreeResponseManager manager, UIButton button, string message)
    {
        // A hidden button or a disabled collider fails the test here, so no message reaches the
        // manager from a button the user could not press.
        Assert.True(button.gameObject.activeInHierarchy && button.collider.enabled);
        manager.SendMessage(message);
    }

    // Clicks and waits out the page flip; the new page shows its question and Back.
    private static void Flip(Scene scene, FreeResponseManager manager, UIButton button, string message, string question)
    {
        Click(manager, button, message);
        // One second covers the 0.4 s flip and the 0.2 s text fade.
        scene.Run(1f);
        Assert.Equal(question, manager.questionField.text);
        Assert.Equal(1f, manager.questionField.alpha);
        Assert.True(manager.previousPageButton.gameObject.activeSelf);
    }

    // A mouse press on the text field at that GUI height, then typing.
    private static void Type(float guiY, string text)
    {
        // GUI y counts down from the top while mouse y counts up from the bottom, hence
        // Screen.height minus guiY.
        Input.mousePosition = new Vector3(700f, Screen.height - guiY, 0f);
        Input.Press(KeyCode.Mouse0);
        // The press gets its own frame before the text is set, so the field is selected before
        // typing arrives.
        Engine.Frame(Scene.FrameTime);
        Input.Release(KeyCode.Mouse0);
        Input.inputString = text;
        Engine.Frame(Scene.FrameTime);
    }
}
