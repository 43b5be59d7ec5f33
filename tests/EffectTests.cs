using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void FlowOffsetsRunHalfAPhaseApartAndWrap()
    {
        Scene scene = new Scene();
        Material water = scene.Add<FlowController>("Water").gameObject.AddComponent<Renderer>().material;
        scene.Start();
        scene.Run(1f);
        Vector4 offset = water.GetVector("_FlowMapOffset");
        Assert.Equal(0.1f, offset.x, 2);
        Assert.Equal(0.35f, offset.y, 2);
        Assert.Equal(offset.x, offset.z);
        Assert.Equal(0.25f, water.GetFloat("_PhaseLength"));
        scene.Run(3f);
        Assert.Equal(0.15f, water.GetVector("_FlowMapOffset").y, 2);
        scene.Run(1.5f);
        Assert.Equal(0.05f, water.GetVector("_FlowMapOffset").x, 2);
    }

    [Fact]
    public void SpecialFlowMovesBothOffsetsWithTheCurvesAlphaForOneCycle()
    {
        Scene scene = new Scene();
        Renderer water = scene.Add<Renderer>("Water");
        water.material.SetColor("_FlowColor", new Color(1f, 0f, 0f, 0.3f));
        FlowController flow = water.gameObject.AddComponent<FlowController>();
        flow.useSpecial = true;
        flow.alphaCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        scene.Start();
        scene.Run(2.5f);
        Vector4 offset = water.material.GetVector("_FlowMapOffset");
        Assert.Equal(0.25f, offset.x, 2);
        Assert.Equal(offset.x, offset.y);
        Assert.Equal(0.5f, water.material.GetColor("_FlowColor").a, 2);
        Assert.Equal(1f, water.material.GetColor("_FlowColor").r);
        scene.Run(2.6f);
        Assert.False(flow.enabled);
        Assert.True(water.material.GetVector("_FlowMapOffset").x > 0.49f);
    }

    [Fact]
    public void BloodPuddleShrinksItsSliceToNothingOverItsTime()
    {
        Scene scene = new Scene();
        Renderer puddle = scene.Add<Renderer>("Puddle");
        puddle.material.SetFloat("_SliceAmount", 0.8f);
        puddle.gameObject.AddComponent<BloodPuddle>().totalTime = 2f;
        scene.Start();
        scene.Run(1f - Scene.FrameTime);
        Assert.Equal(0.4f, puddle.material.GetFloat("_SliceAmount"), 3);
        scene.Run(1.1f);
        Assert.Equal(0f, puddle.material.GetFloat("_SliceAmount"));
    }

    [Fact]
    public void CameraGetsADepthTextureOnlyWhenItHasNone()
    {
        Scene scene = new Scene();
        Camera plain = scene.Add<EnableCameraDepthInForward>("Plain").camera;
        Camera normals = scene.Add<Camera>("Normals");
        normals.depthTextureMode = DepthTextureMode.DepthNormals;
        normals.gameObject.AddComponent<EnableCameraDepthInForward>();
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
        StepManager chain = step.gameObject.AddComponent<StepManager>();
        chain.initialStep = step;
        scene.Start();
        chain.Play();
        scene.Run(0.1f);
        Assert.False(step.blur.enabled);
        step.enable = true;
        chain.Play();
        scene.Run(0.1f);
        Assert.True(step.blur.enabled);
    }
}
