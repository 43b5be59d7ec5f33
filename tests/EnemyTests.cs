using UnityEngine;
using Xunit;

public class EnemyTests
{
    static StepManager Chain(params Step[] steps)
    {
        for (int i = 1; i < steps.Length; i++)
        {
            steps[i - 1].nextStep = steps[i];
        }
        StepManager chain = steps[0].gameObject.AddComponent<StepManager>();
        chain.initialStep = steps[0];
        return chain;
    }

    // A catch event that shows a screen, as the player sees the catch.
    static StepManager CatchEvent(Scene scene)
    {
        ActivateGameObjectStep show = scene.Add<ActivateGameObjectStep>("Catch");
        show.gameObjects = new[] { scene.Add("Caught", show.transform) };
        show.gameObjects[0].SetActive(false);
        return Chain(show);
    }

    static bool Shown(StepManager catchEvent)
    {
        return catchEvent.transform.GetChild(0).gameObject.activeSelf;
    }

    static MinotaurAI Minotaur(Scene scene, out NavMeshAgent agent)
    {
        agent = scene.Add<NavMeshAgent>("Minotaur");
        MinotaurAI ai = agent.gameObject.AddComponent<MinotaurAI>();
        ai.navMeshAgent = agent;
        ai.catchEvent = CatchEvent(scene);
        return ai;
    }

    static HermaphroditeAI Hermaphrodite(Scene scene, PlayerRig rig)
    {
        HermaphroditeAI ai = scene.Add<NavMeshAgent>("Hermaphrodite").gameObject.AddComponent<HermaphroditeAI>();
        ai.player = rig.player.transform;
        ai.catchEvent = CatchEvent(scene);
        return ai;
    }

    static T Trigger<T>(Scene scene, Transform parent, Vector3 position, float size) where T : Component
    {
        BoxCollider box = scene.Add<BoxCollider>(typeof(T).Name, parent, position);
        box.isTrigger = true;
        box.size = Vector3.one * size;
        return box.gameObject.AddComponent<T>();
    }

    [Fact]
    public void MinotaurChasesTheMovingPlayerSpeedingUpAndCatchesHim()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 40f));
        NavMeshAgent agent;
        MinotaurAI ai = Minotaur(scene, out agent);
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        Assert.InRange(agent.speed, 3.2f, 3.3f);
        rig.player.transform.position = new Vector3(10f, 0f, 40f);
        scene.Run(5f);
        Assert.Equal(8f, agent.speed);
        Assert.True(ai.transform.position.x > 1f);
        Assert.False(Shown(ai.catchEvent));
        scene.Run(5f, () => Shown(ai.catchEvent));
        Vector3 caughtAt = ai.transform.position;
        Assert.InRange(Vector3.Distance(caughtAt, rig.player.transform.position), 0.8f, 1f);
        scene.Run(0.5f);
        Assert.Equal(caughtAt, ai.transform.position);
    }

    [Fact]
    public void OnlyATurnSharperThanTheLimitDropsTheChaseSpeed()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 60f));
        NavMeshAgent agent;
        MinotaurAI ai = Minotaur(scene, out agent);
        // The body keeps facing +z while the path turns, as when the agent turns it slower.
        agent.updateRotation = false;
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        rig.player.transform.position = ai.transform.position + new Vector3(5f, 0f, 50f);
        scene.Run(1f);
        Assert.InRange(agent.speed, 4.4f, 4.6f);
        rig.player.transform.position = ai.transform.position + new Vector3(-50f, 0f, 5f);
        scene.Run(0.5f);
        Assert.InRange(agent.speed, 2f, 2.03f);
    }

    [Fact]
    public void AWallBetweenThemKeepsTheMinotaurFromCatching()
    {
        Scene scene = new Scene();
        scene.Player(new Vector3(0f, 0f, 5f));
        NavMeshAgent agent;
        MinotaurAI ai = Minotaur(scene, out agent);
        agent.stoppingDistance = 0.9f;
        BoxCollider wall = scene.Add<BoxCollider>("Wall", null, new Vector3(0f, 0f, 4.3f));
        wall.size = new Vector3(4f, 4f, 0.1f);
        scene.Start();
        ai.startChase();
        scene.Run(4f);
        Assert.False(Shown(ai.catchEvent));
        wall.gameObject.SetActive(false);
        scene.Run(0.1f);
        Assert.True(Shown(ai.catchEvent));
    }

    [Fact]
    public void APlayerFarFromTheGuardPointSendsTheMinotaurBackToGuard()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 6f));
        NavMeshAgent agent;
        MinotaurAI ai = Minotaur(scene, out agent);
        ai.useGuardPoint = true;
        ai.guardPoint = scene.Add("Guard").transform;
        ai.guardPoint.rotation = Quaternion.Euler(0f, 90f, 0f);
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        rig.player.transform.position = new Vector3(0f, 0f, 30f);
        scene.Run(7f);
        Assert.Equal(2f, agent.speed);
        Assert.True(ai.transform.position.magnitude < 0.01f);
        Assert.InRange(ai.transform.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void StepStopsTheMinotaurAndPartTwoAndResetPlaceIt()
    {
        Scene scene = new Scene();
        scene.Player(new Vector3(0f, 0f, 30f));
        NavMeshAgent agent;
        MinotaurAI ai = Minotaur(scene, out agent);
        Transform partTwo = scene.Add("Part Two", null, new Vector3(50f, 0f, 0f)).transform;
        partTwo.rotation = Quaternion.Euler(0f, 180f, 0f);
        ai.waitPointPartTwo = partTwo;
        MinotaurAIStep step = scene.Add<MinotaurAIStep>("Chain");
        step.minotaurAI = ai;
        StepManager chain = Chain(step);
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        chain.Play();
        Vector3 stoppedAt = ai.transform.position;
        scene.Run(1f);
        Assert.Equal(stoppedAt, ai.transform.position);
        Assert.False(ai.enabled);
        ai.moveToPartTwo();
        Assert.Equal(partTwo.position, ai.transform.position);
        Assert.Equal(partTwo.rotation, ai.transform.rotation);
        ai.reset();
        Assert.Equal(Vector3.zero, ai.transform.position);
        Assert.Equal(Quaternion.identity, ai.transform.rotation);
        step.enable = true;
        chain.Play();
        scene.Run(0.1f);
        Assert.True(ai.enabled);
    }

    [Fact]
    public void HermaphroditeChasesOnEnteringTheTriggerOnceAndCatches()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 20f));
        HermaphroditeAI ai = Hermaphrodite(scene, rig);
        Trigger<ChaseStartTrigger>(scene, null, new Vector3(0f, 0f, 10f), 2f).hermaphrodite = ai;
        scene.Start();
        scene.Run(0.5f);
        Assert.Equal(Vector3.zero, ai.transform.position);
        rig.player.transform.position = new Vector3(0f, 0f, 10f);
        scene.Run(1f);
        Assert.InRange(ai.transform.position.z, 3.8f, 4.1f);
        rig.player.transform.position = new Vector3(0f, 0f, 14f);
        scene.Run(3f, () => Shown(ai.catchEvent));
        Vector3 caughtAt = ai.transform.position;
        Assert.InRange(14f - caughtAt.z, 0.65f, 0.75f);
        rig.player.transform.position = new Vector3(0f, 0f, 10f);
        scene.Run(1f);
        Assert.Equal(caughtAt, ai.transform.position);
    }

    [Fact]
    public void HermaphroditeGuardsAndPartTwoTriggerMovesItOnce()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 6f));
        HermaphroditeAI ai = Hermaphrodite(scene, rig);
        ai.useGuardPoint = true;
        ai.guardPoint = scene.Add("Guard").transform;
        ai.guardPoint.rotation = Quaternion.Euler(0f, 90f, 0f);
        ai.waitPointPartTwo = scene.Add("Part Two", null, new Vector3(50f, 0f, 0f)).transform;
        Trigger<PartTwoTrigger>(scene, null, new Vector3(0f, 0f, -20f), 2f).hermaphrodite = ai;
        scene.Start();
        ai.startChase();
        scene.Run(0.5f);
        rig.player.transform.position = new Vector3(0f, 0f, 30f);
        scene.Run(7f);
        Assert.Equal(2f, ai.GetComponent<NavMeshAgent>().speed);
        Assert.True(ai.transform.position.magnitude < 0.01f);
        Assert.InRange(ai.transform.eulerAngles.y, 89f, 91f);
        rig.player.transform.position = new Vector3(0f, 0f, -20f);
        scene.Run(0.1f);
        Assert.Equal(ai.waitPointPartTwo.position, ai.transform.position);
        rig.player.transform.position = Vector3.zero;
        ai.reset();
        scene.Run(0.1f);
        rig.player.transform.position = new Vector3(0f, 0f, -20f);
        scene.Run(0.1f);
        Assert.Equal(Vector3.zero, ai.transform.position);
    }

    [Fact]
    public void ChainPlacesAndSwitchesAnAgentWhileTheBlurFades()
    {
        Scene scene = new Scene();
        scene.Player();
        NavMeshAgent agent = scene.Add<NavMeshAgent>("Enemy");
        Transform spot = scene.Add("Spot", null, new Vector3(5f, 0f, 5f)).transform;
        spot.rotation = Quaternion.Euler(0f, 90f, 0f);
        Blur blur = scene.Add<Blur>("Camera");
        blur.blurSize = 4f;
        ResetNavMeshAgentStep place = scene.Add<ResetNavMeshAgentStep>("Chain");
        place.navMeshAgent = agent;
        place.target = spot;
        place.speed = 3f;
        HermaphroditeImageEffectStep effect = place.gameObject.AddComponent<HermaphroditeImageEffectStep>();
        effect.blur = blur;
        effect.totalTime = 2f;
        NavMeshAgentStep off = place.gameObject.AddComponent<NavMeshAgentStep>();
        off.navMeshAgent = agent;
        StepManager chain = Chain(place, effect, off);
        scene.Start();
        Assert.False(blur.enabled);
        chain.Play();
        scene.Run(1f);
        Assert.Equal(spot.position, agent.transform.position);
        Assert.Equal(spot.rotation, agent.transform.rotation);
        Assert.Equal(3f, agent.speed);
        Assert.False(agent.enabled);
        Assert.True(blur.enabled);
        Assert.InRange(blur.blurSize, 1.95f, 2.05f);
        scene.Run(1.05f);
        Assert.False(blur.enabled);
    }

    [Fact]
    public void StartChaseLetsTheChildRunFromThePlayerUntilCaught()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(20f, 0f, 0f));
        CharacterController body = scene.Add<CharacterController>("Brat");
        GameObject brat = body.gameObject;
        NavMeshAgent agent = brat.AddComponent<NavMeshAgent>();
        BratChildV2 child = brat.AddComponent<BratChildV2>();
        SwitchToChase chase = brat.AddComponent<SwitchToChase>();
        chase.enemyScript = brat.AddComponent<NPC>();
        chase.navAgent = agent;
        chase.childAI = child;
        chase.bubble = Trigger<BratBubble>(scene, brat.transform, Vector3.zero, 6f);
        chase.catchBubble = Trigger<BratCatchBubble>(scene, brat.transform, Vector3.zero, 1f);
        agent.enabled = child.enabled = chase.bubble.enabled = chase.catchBubble.enabled = false;
        child.currentNode = scene.Add<BratNodeV2>("Here");
        child.currentNode.connectingNodes = new[] { scene.Add<BratNodeV2>("Left", null, new Vector3(-10f, 0f, 0f)), scene.Add<BratNodeV2>("Right", null, new Vector3(10f, 0f, 0f)) };
        scene.Start();
        chase.startChase();
        scene.Run(0.1f);
        Assert.Null(brat.GetComponent<NPC>());
        Assert.False(body.enabled);
        rig.player.transform.position = new Vector3(2f, 0f, 0f);
        scene.Run(1f);
        Assert.True(brat.transform.position.x < -2f);
        rig.player.transform.position = brat.transform.position;
        scene.Run(0.1f);
        Vector3 caughtAt = brat.transform.position;
        scene.Run(1f);
        Assert.Equal(caughtAt, brat.transform.position);
    }
}
