using UnityEngine;
using Xunit;

// Steps whose chain is played again must take their full time on every run.
public class StepTimingTests
{
    // Runs frames until the chain ends; the seconds it took, counting those already run.
    public static float RunToEnd(StepManager manager, float alreadyRun = 0f)
    {
        float seconds = alreadyRun;
        while (manager.playingSteps && seconds < 20f)
        {
            Engine.Frame(Scene.FrameTime);
            seconds += Scene.FrameTime;
        }
        return seconds;
    }

    [Fact]
    public void TurningStepsTakeTheirTimeOnEveryRun()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Transform target = scene.Add("Target", null, new Vector3(5f, 0.8f, 0f)).transform;
        StepManager rotateChain = scene.Add<StepManager>("Rotate Chain");
        CameraRotateStep rotate = rotateChain.gameObject.AddComponent<CameraRotateStep>();
        rotate.turnToTarget = target;
        rotate.totalTime = 0.5f;
        rotateChain.initialStep = rotate;
        StepManager lookChain = scene.Add<StepManager>("Look Chain");
        PlayerLookAtStep look = lookChain.gameObject.AddComponent<PlayerLookAtStep>();
        look.turnToTarget = target;
        look.totalTime = 0.5f;
        lookChain.initialStep = look;
        scene.Start();

        Transform cam = rig.camera.transform;
        foreach (StepManager chain in new[] { rotateChain, lookChain, rotateChain, lookChain })
        {
            rig.player.transform.rotation = Quaternion.identity;
            cam.rotation = Quaternion.identity;
            chain.Play();
            scene.Run(0.25f);
            Assert.InRange(Vector3.Angle(cam.forward, Vector3.right), 30f, 60f);
            Assert.InRange(RunToEnd(chain, 0.25f), 0.48f, 0.55f);
            Assert.True(Vector3.Angle(cam.forward, Vector3.right) < 0.5f);
        }
    }

    [Fact]
    public void DialogueWaitsItsBufferOnEveryRun()
    {
        Scene scene = new Scene();
        scene.Player();
        SubtitleManager subtitles = DialogueTests.Subtitles(scene);
        StepManager chain = scene.Add<StepManager>("Chain");
        DialogueStep dialogue = chain.gameObject.AddComponent<DialogueStep>();
        dialogue.text = new[] { "Welcome." };
        dialogue.totalTime = 1f;
        dialogue.buffer = 0.5f;
        chain.initialStep = dialogue;
        scene.Start();

        for (int run = 0; run < 2; run++)
        {
            chain.Play();
            Assert.Equal("Welcome.", subtitles.text.text);
            Assert.InRange(RunToEnd(chain), 1.48f, 1.55f);
        }
    }
}
