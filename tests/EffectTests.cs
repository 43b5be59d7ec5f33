/*
 * Exercises scene effect components in a simulated Scene. Each test builds objects with scene.Add,
 * calls scene.Start, then advances time with scene.Run and reads back material properties, camera
 * depth modes, transforms or spawned bodies. Run times add up, so every assertion reflects the
 * total time since Start; for example, the flow test checks at 1 s and then at 4 s.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void FlowOffsetsRunHalfAPhaseApartAndWrap()
    {
        Scene scene = new Scene();
        // The material comes from a Renderer added after the controller on the same object. The
        // checks read this material once Start has run.
        Material water = scene.Add<FlowController>("Water").gameObject.AddComponent<Renderer>().material;
        scene.Start();
        scene.Run(1f);
        Vector4 offset = water.GetVector("_FlowMapOffset");
        // After 1 s, x is 0.1 and y is 0.35. That puts y 0.25 ahead of x, the same value as
        // _PhaseLength checked next.
        Assert.Equal(0.1f, offset.x, 2);
        Assert.Equal(0.35f, offset.y, 2);
        Assert.Equal(0.25f, water.GetFloat("_PhaseLength"));
        scene.Run(3f);
        // At 4 s in total, y reads 0.15, below its 0.35 at 1 s, so the offset has wrapped rather
        // than kept growing.
        Assert.Equal(0.15f, water.GetVector("_FlowMapOffset").y, 2);
    }

    [Fact]
    public void SpecialFlowRunsOneCycleByItsCurve()
    {
        Scene scene = new Scene();
        Renderer water = scene.Add<Renderer>("Water");
        FlowController flow = water.gameObject.AddComponent<FlowController>();
        flow.useSpecial = true;
        // The curve rises linearly from 0 at time 0 to 1 at time 0.5. At 2.5 s the offset is 0.25
        // and the alpha is 0.5, which is this curve read at 0.25.
        flow.alphaCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        scene.Start();
        scene.Run(2.5f);
        Vector4 offset = water.material.GetVector("_FlowMapOffset");
        Assert.Equal(0.25f, offset.x, 2);
        // In special mode both offsets are exactly equal.
        Assert.Equal(offset.x, offset.y);
        Assert.Equal(0.5f, water.material.GetColor("_FlowColor").a, 2);
        scene.Run(2.6f);
        // By 5.1 s in total the single cycle is over and the controller has disabled itself.
        Assert.False(flow.enabled);
    }

    [Fact]
    public void BloodPuddleSliceFallsToZero()
    {
        Scene scene = new Scene();
        Renderer puddle = scene.Add<Renderer>("Puddle");
        puddle.material.SetFloat("_SliceAmount", 0.8f);
        puddle.gameObject.AddComponent<BloodPuddle>().totalTime = 2f;
        scene.Start();
        // The run stops one frame short of 1 s, halfway through totalTime 2 s. The slice there is
        // 0.4, half of the starting 0.8.
        scene.Run(1f - Scene.FrameTime);
        Assert.Equal(0.4f, puddle.material.GetFloat("_SliceAmount"), 3);
        scene.Run(1.1f);
        // Past totalTime the slice is exactly 0, not negative.
        Assert.Equal(0f, puddle.material.GetFloat("_SliceAmount"));
    }

    [Fact]
    public void CameraGetsADepthTextureOnlyWhenItHasNone()
    {
        Scene scene = new Scene();
        Camera plain = scene.Add<EnableCameraDepthInForward>("Plain").camera;
        Camera normals = scene.Add<EnableCameraDepthInForward>("Normals").camera;
        // This camera starts with a depth mode already set, and that mode must survive Start
        // unchanged.
        normals.depthTextureMode = DepthTextureMode.DepthNormals;
        scene.Start();
        Assert.Equal(DepthTextureMode.Depth, plain.depthTextureMode);
        Assert.Equal(DepthTextureMode.DepthNormals, normals.depthTextureMode);
    }

    [Fact]
    public void ChainSwitchesTheMotionBlur()
    {
        Scene scene = new Scene();
        scene.Player();
        EnableMotionBlurStep step = scene.Add<EnableMotionBlurStep>("Chain");
        step.blur = scene.Add<MotionBlur>("Camera");
        StepManager chain = scene.Chain(step);
        scene.Start();
        chain.Play();
        scene.Run(0.1f);
        // A 0.1 s run is enough for the step to turn the MotionBlur component off.
        Assert.False(step.blur.enabled);
    }

    [Fact]
    public void BeeFliesItsPathTurningTowardItsHeading()
    {
        Scene scene = new Scene();
        iTweenPath path = scene.Add<iTweenPath>("Path");
        path.pathName = "Bee";
        path.nodes = new List<Vector3> { new Vector3(0f, 0f, 5f), new Vector3(10f, 0f, 0f), new Vector3(10f, 10f, 5f) };
        Transform bee = scene.Add<BeePath>("Bee").transform;
        scene.Start();
        // At 6 s the bee is near x 5 and faces +x within 1°. At 12.6 s it is mid-turn, 20–80° from
        // up. By 18.6 s it faces up.
        scene.Run(6f);
        Assert.InRange(bee.position.x, 4.7f, 5f);
        Assert.True(Vector3.Angle(bee.forward, Vector3.right) < 1f);
        scene.Run(6.6f);
        Assert.InRange(Vector3.Angle(bee.forward, Vector3.up), 20f, 80f);
        scene.Run(6f);
        Assert.True(Vector3.Angle(bee.forward, Vector3.up) < 1f);
        // Stopped at the path's end, it keeps its heading.
        scene.Run(8f);
        Assert.True(Vector3.Angle(bee.forward, Vector3.up) < 1f);
    }

    static Rigidbody[] Dice()
    {
        // Copies made by Instantiate get the "(Clone)" suffix, so the template die itself is never
        // counted.
        return Object.FindObjectsOfType<Rigidbody>().Where(body => body.name == "Die(Clone)").ToArray();
    }

    [Fact]
    public void DiceThrownOnRecoverAndReplacedAfterTheWait()
    {
        Scene scene = new Scene();
        GameObject die = new GameObject("Die");
        // Gravity is off on the template, so the velocities checked later come only from the
        // throw.
        die.AddComponent<Rigidbody>().useGravity = false;
        Animator animator = scene.Add<Animator>("Thrower");
        DiceThrowControl control = animator.gameObject.AddComponent<DiceThrowControl>();
        control.die = die;
        // The wrist sits 1 unit above the thrower, and the first thrown die must appear within
        // 0.01 of it.
        control.wrist = scene.Add("Wrist", animator.transform, new Vector3(0f, 1f, 0f)).transform;
        scene.Start();
        scene.Run(0.5f);
        Assert.Empty(Dice());
        // During 0.5 s of idle nothing spawned. Playing DiceRecover for 0.05 s throws exactly two
        // dice.
        animator.Play("DiceRecover");
        scene.Run(0.05f);
        animator.Play("Idle");
        Rigidbody[] first = Dice();
        Assert.Equal(2, first.Length);
        Assert.True(Vector3.Distance(first[0].transform.position, control.wrist.position) < 0.01f);
        // Both dice fly toward −z, and the second one moves faster.
        Assert.True(first[1].velocity.z < first[0].velocity.z && first[0].velocity.z < 0f);
        scene.Run(2.8f);
        // About 2.85 s after the throw the same two dice remain. By 3.35 s they are gone, and a
        // new DiceRecover spawns a fresh pair.
        Assert.Equal(first, Dice());
        scene.Run(0.5f);
        Assert.Empty(Dice());
        animator.Play("DiceRecover");
        scene.Run(0.05f);
        Assert.Equal(2, Dice().Length);
    }

    [Fact]
    public void HeadEasesItsLookToTheNearCamera()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 10f));
        Animator animator = scene.Add<Animator>("Statue");
        animator.gameObject.AddComponent<headLook>();
        scene.Start();
        scene.Run(1f);
        // With the player 10 units away, the look target stays at zero.
        Assert.Equal(Vector3.zero, animator.lookAtPosition);
        rig.player.transform.position = new Vector3(0f, 0f, 2f);
        // The expected look point is the camera position raised by 0.1.
        Vector3 target = rig.camera.transform.position + Vector3.up * 0.1f;
        scene.Run(0.1f);
        // After 0.1 s the look point is still 1–1.8 from the target, so it eases rather than
        // snaps. After 3 s more it is within 0.01.
        Assert.InRange(Vector3.Distance(animator.lookAtPosition, target), 1f, 1.8f);
        scene.Run(3f);
        Assert.True(Vector3.Distance(animator.lookAtPosition, target) < 0.01f);
    }
}
