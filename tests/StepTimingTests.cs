/*
 * Replays the same chains several times and checks that each run takes its full time. Two turning
 * steps alternate on a target due right at eye level, and a dialogue step is played twice.
 * RunToEnd reports the seconds each run took.
 */
using UnityEngine;
using Xunit;

// Steps whose chain is played again must take their full time on every run.
public class StepTimingTests
{
    [Fact]
    public void TurningStepsTakeTheirTimeOnEveryRun()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        // The camera sits at y 0.8 over the origin, so the target at (5, 0.8, 0) lies straight
        // along +x: a 90° turn from the identity rotation.
        Transform target = scene.Add("Target", null, new Vector3(5f, 0.8f, 0f)).transform;
        CameraRotateStep rotate = scene.Add<CameraRotateStep>("Rotate Chain");
        rotate.turnToTarget = target;
        rotate.totalTime = 0.5f;
        PlayerLookAtStep look = scene.Add<PlayerLookAtStep>("Look Chain");
        look.turnToTarget = target;
        look.totalTime = 0.5f;
        StepManager rotateChain = scene.Chain(rotate), lookChain = scene.Chain(look);
        scene.Start();

        Transform cam = rig.camera.transform;
        foreach (StepManager chain in new[] { rotateChain, lookChain, rotateChain, lookChain })
        {
            // Both rotations are reset so every run starts the full 90° turn.
            rig.player.transform.rotation = Quaternion.identity;
            cam.rotation = Quaternion.identity;
            chain.Play();
            scene.Run(0.25f);
            // A quarter second into the half-second turn, the view should be part way, 30° to 60°
            // off the target.
            Assert.InRange(Vector3.Angle(cam.forward, Vector3.right), 30f, 60f);
            // The 0.25 s already run is passed in so the total is compared with the 0.5 s
            // totalTime.
            Assert.InRange(scene.RunToEnd(chain, 0.25f), 0.48f, 0.55f);
            Assert.True(Vector3.Angle(cam.forward, Vector3.right) < 0.5f);
        }
    }

    [Fact]
    public void DialogueWaitsItsBufferOnEveryRun()
    {
        Scene scene = new Scene();
        scene.Player();
        SubtitleManager subtitles = DialogueTests.Subtitles(scene);
        DialogueStep dialogue = scene.Add<DialogueStep>("Chain");
        dialogue.text = new[] { "Welcome." };
        dialogue.totalTime = 1f;
        dialogue.buffer = 0.5f;
        StepManager chain = scene.Chain(dialogue);
        scene.Start();

        for (int run = 0; run < 2; run++)
        {
            chain.Play();
            Assert.Equal("Welcome.", subtitles.text.text);
            // Each run should take totalTime plus buffer, 1 + 0.5 = 1.5 s.
            Assert.InRange(scene.RunToEnd(chain), 1.48f, 1.55f);
        }
    }
}
