/*
 * Drives the enemy AIs and their chain steps through the simulated Scene. Tests place the player,
 * build an enemy on a NavMeshAgent with a catch event, start a chase, and advance time to check
 * speed, position, catches, resets and placements. Every catch event is a chain that activates a
 * hidden child. Shown reads that child, so a catch is detected by that child being active. At(x,
 * z) builds ground-plane points, so z is the forward axis in these tests.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static Vector3 At(float x, float z)
    {
        return new Vector3(x, 0f, z);
    }

    /// <summary>
    /// Builds the chain an enemy plays when it catches the player. A single step activates one
    /// child, which starts inactive so Shown can tell whether the chain ran.
    /// </summary>
    static StepManager CatchEvent(Scene scene)
    {
        ActivateGameObjectStep show = scene.Add<ActivateGameObjectStep>("Catch");
        show.gameObjects = new[] { scene.Add("Caught", show.transform) };
        show.gameObjects[0].SetActive(false);
        return scene.Chain(show);
    }

    static bool Shown(StepManager catchEvent)
    {
        // Relies on the "Caught" object made in CatchEvent being child 0 of the chain's transform.
        return catchEvent.transform.GetChild(0).gameObject.activeSelf;
    }

    /// <summary>
    /// The standard minotaur has an agent, a catch event, and a guard point at the default position
    /// turned to 90° yaw. The guard-point tests expect the minotaur to finish on that point with
    /// that yaw.
    /// </summary>
    static MinotaurAI Minotaur(Scene scene)
    {
        MinotaurAI ai = scene.Add<MinotaurAI>("Minotaur");
        ai.navMeshAgent = ai.gameObject.AddComponent<NavMeshAgent>();
        ai.catchEvent = CatchEvent(scene);
        ai.guardPoint = scene.Add("Guard").transform;
        ai.guardPoint.rotation = Quaternion.Euler(0f, 90f, 0f);
        return ai;
    }

    [Fact]
    public void MinotaurChasesSpeedingUpAndCatches()
    {
        Scene scene = new Scene();
        Transform player = scene.Player(At(0f, 40f)).player.transform;
        MinotaurAI ai = Minotaur(scene);
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        // After 1 s of a straight chase the speed is 3.2–3.3. After the player sidesteps and 5 s
        // pass, the speed is exactly 8.
        Assert.InRange(ai.navMeshAgent.speed, 3.2f, 3.3f);
        player.position = At(10f, 40f);
        scene.Run(5f);
        Assert.Equal(8f, ai.navMeshAgent.speed);
        // Runs up to 5 s more with Shown as the condition, so caughtAt is read at the moment of
        // the catch.
        scene.Run(5f, () => Shown(ai.catchEvent));
        Vector3 caughtAt = ai.transform.position;
        // The catch happens 0.8–1 units from the player.
        Assert.InRange(Vector3.Distance(caughtAt, player.position), 0.8f, 1f);
        scene.Run(0.5f);
        // Once it has caught the player, the minotaur holds still for the next 0.5 s.
        Assert.Equal(caughtAt, ai.transform.position);
        player.position = At(10f, 50f);
        ai.startChase();
        scene.Run(0.5f);
        // A second startChase resumes toward the moved player, gaining more than 0.5 in z within
        // 0.5 s.
        Assert.True(ai.transform.position.z > caughtAt.z + 0.5f);
    }

    [Fact]
    public void OnlyASharpTurnDropsTheChaseSpeed()
    {
        Scene scene = new Scene();
        Transform player = scene.Player(At(0f, 60f)).player.transform;
        MinotaurAI ai = Minotaur(scene);
        // The body keeps facing +z as the path turns.
        ai.navMeshAgent.updateRotation = false;
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        // The player jumps 50 to the left and 5 ahead, so the path turns sharply away from the
        // body's fixed +z facing.
        player.position = ai.transform.position + At(-50f, 5f);
        scene.Run(0.5f);
        // Speed falls to about 2, under the 3.2–3.3 that a straight chase reaches at 1 s.
        Assert.InRange(ai.navMeshAgent.speed, 2f, 2.03f);
    }

    [Fact]
    public void AWallBetweenThemPreventsTheCatch()
    {
        Scene scene = new Scene();
        scene.Player(At(0f, 5f));
        MinotaurAI ai = Minotaur(scene);
        ai.navMeshAgent.stoppingDistance = 0.9f;
        // The wall, 4 wide and 0.1 thick, stands at z 4.3, between the minotaur at the origin and
        // the player at z 5.
        BoxCollider wall = scene.Add<BoxCollider>("Wall", null, At(0f, 4.3f));
        wall.size = new Vector3(4f, 4f, 0.1f);
        scene.Start();
        ai.startChase();
        scene.Run(4f);
        // Four seconds bring no catch. Once the wall is deactivated, the catch follows within 0.1
        // s, so the wall alone was blocking it.
        Assert.False(Shown(ai.catchEvent));
        wall.gameObject.SetActive(false);
        scene.Run(0.1f);
        Assert.True(Shown(ai.catchEvent));
    }

    [Fact]
    public void PlayerFarFromGuardPointSendsItBack()
    {
        Scene scene = new Scene();
        Transform player = scene.Player(At(0f, 6f)).player.transform;
        MinotaurAI ai = Minotaur(scene);
        ai.useGuardPoint = true;
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        // Moving the player to z 30, far from the guard point at the origin, sends the minotaur
        // back. After 7 s it stands on the point with the point's 90° yaw.
        player.position = At(0f, 30f);
        scene.Run(7f);
        Assert.True(ai.transform.position.magnitude < 0.01f);
        Assert.InRange(ai.transform.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void StepStopsItAndPartTwoAndResetPlaceIt()
    {
        Scene scene = new Scene();
        scene.Player(At(0f, 30f));
        MinotaurAI ai = Minotaur(scene);
        // Part two's wait point is the guard transform moved to x 50, so one object carries both
        // the placement and the rotation checked later.
        ai.waitPointPartTwo = ai.guardPoint;
        ai.guardPoint.position = At(50f, 0f);
        MinotaurAIStep step = scene.Add<MinotaurAIStep>("Chain");
        step.minotaurAI = ai;
        StepManager chain = scene.Chain(step);
        scene.Start();
        ai.startChase();
        scene.Run(1f);
        // Playing the step mid-chase freezes the minotaur where it is and disables the AI.
        chain.Play();
        Vector3 stoppedAt = ai.transform.position;
        scene.Run(1f);
        Assert.Equal(stoppedAt, ai.transform.position);
        Assert.False(ai.enabled);
        // moveToPartTwo places the minotaur on the wait point at once, with that point's rotation.
        // reset returns it to the origin.
        ai.moveToPartTwo();
        Assert.Equal(At(50f, 0f), ai.transform.position);
        Assert.Equal(ai.guardPoint.rotation, ai.transform.rotation);
        ai.reset();
        Assert.Equal(Vector3.zero, ai.transform.position);
        // With enable set, the same step switches the AI back on. A new chase then moves it
        // 1.1–1.25 in z over 0.5 s.
        step.enable = true;
        chain.Play();
        scene.Run(0.1f);
        Assert.True(ai.enabled);
        ai.startChase();
        scene.Run(0.5f);
        Assert.InRange(ai.transform.position.z, 1.1f, 1.25f);
    }

    [Fact]
    public void HermaphroditeChasesFromItsTriggerOnce()
    {
        Scene scene = new Scene();
        Transform player = scene.Player(At(0f, 20f)).player.transform;
        HermaphroditeAI ai = scene.Add<NavMeshAgent>("Enemy").gameObject.AddComponent<HermaphroditeAI>();
        ai.player = player;
        ai.catchEvent = CatchEvent(scene);
        ai.waitPointPartTwo = scene.Add("Part Two", null, At(50f, 0f)).transform;
        // These are two trigger boxes 2 units wide. The one at z 10 starts the chase, and the one
        // at z −20 sends the enemy to the part-two point at x 50.
        scene.Box<ChaseStartTrigger>(At(0f, 10f), 2f, true).hermaphrodite = ai;
        scene.Box<PartTwoTrigger>(At(0f, -20f), 2f, true).hermaphrodite = ai;
        scene.Start();
        // Stepping into the start trigger moves the enemy about 4 in z within 1 s.
        player.position = At(0f, 10f);
        scene.Run(1f);
        Assert.InRange(ai.transform.position.z, 3.9f, 4.1f);
        player.position = At(0f, 14f);
        scene.Run(3f, () => Shown(ai.catchEvent));
        Vector3 caughtAt = ai.transform.position;
        // It catches the player 0.65–0.75 short of z 14, closer than the minotaur's 0.8–1.
        Assert.InRange(14f - caughtAt.z, 0.65f, 0.75f);
        player.position = At(0f, 10f);
        scene.Run(0.5f);
        // After the catch the enemy stays frozen even though the player moves.
        Assert.Equal(caughtAt, ai.transform.position);
        ai.startChase();
        scene.Run(0.25f);
        // A new startChase heads toward the player, now back at z 10. The enemy drops more than
        // 0.5 in z within 0.25 s.
        Assert.True(ai.transform.position.z < caughtAt.z - 0.5f);
        ai.reset();
        // A single frame after reset, the enemy is back at the origin.
        Engine.Frame(Scene.FrameTime);
        Assert.Equal(Vector3.zero, ai.transform.position);
        player.position = At(0f, -20f);
        scene.Run(0.1f);
        // Entering the part-two trigger puts the enemy on the part-two point within 0.1 s.
        Assert.Equal(At(50f, 0f), ai.transform.position);
        // Sent back to guard, it turns from its heading (south) toward the point's (east).
        ai.guardPoint = scene.Add("Guard", null, At(50f, -4f)).transform;
        ai.guardPoint.rotation = Quaternion.Euler(0f, 90f, 0f);
        ai.useGuardPoint = true;
        ai.startChase();
        scene.Run(2.5f);
        // The 100–175° window excludes both the starting heading and the final one, so at 2.5 s
        // the enemy must still be turning.
        Assert.InRange(ai.transform.eulerAngles.y, 100f, 175f);
    }

    [Fact]
    public void ChainPlacesAnAgentWhileTheBlurFades()
    {
        Scene scene = new Scene();
        scene.Player();
        NavMeshAgent agent = scene.Add<NavMeshAgent>("Enemy");
        Transform spot = scene.Add("Spot", null, At(5f, 5f)).transform;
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
        // The chain has three steps: place the agent on Spot, fade the blur over 2 s, then disable
        // the agent.
        StepManager chain = scene.Chain(place, effect, off);
        scene.Start();
        chain.Play();
        scene.Run(1f);
        // At 1 s the agent stands on Spot with its rotation, has speed 3 and is disabled. The blur
        // is about 2, half of its starting 4. By 2.05 s the blur is off.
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
    public void StartChaseLetsTheChildRunUntilCaught()
    {
        Scene scene = new Scene();
        Transform player = scene.Player(At(20f, 0f)).player.transform;
        CharacterController body = scene.Add<CharacterController>("Brat");
        GameObject brat = body.gameObject;
        SwitchToChase chase = brat.AddComponent<SwitchToChase>();
        chase.enemyScript = brat.AddComponent<NPC>();
        chase.navAgent = brat.AddComponent<NavMeshAgent>();
        chase.childAI = brat.AddComponent<BratChildV2>();
        // Two trigger boxes sit on the brat: a 6-wide bubble and a 1-wide catch bubble. Both are
        // disabled, together with the agent and child AI, until startChase.
        chase.bubble = scene.Box<BratBubble>(Vector3.zero, 6f, true, brat.transform);
        chase.catchBubble = scene.Box<BratCatchBubble>(Vector3.zero, 1f, true, brat.transform);
        chase.navAgent.enabled = chase.childAI.enabled = chase.bubble.enabled = chase.catchBubble.enabled = false;
        BratNodeV2 here = chase.childAI.currentNode = scene.Add<BratNodeV2>("Here");
        // The single neighbour node 10 units to the left gives the child exactly one place to run.
        here.connectingNodes = new[] { scene.Add<BratNodeV2>("Left", null, At(-10f, 0f)) };
        scene.Start();
        // Within 0.1 s startChase has removed the NPC script and disabled the CharacterController.
        chase.startChase();
        scene.Run(0.1f);
        Assert.Null(brat.GetComponent<NPC>());
        Assert.False(body.enabled);
        player.position = At(2f, 0f);
        scene.Run(1f);
        // With the player 2 units to its right, the brat runs left past x −2 within 1 s.
        Assert.True(brat.transform.position.x < -2f);
        // Putting the player on the brat counts as a catch, and from then on it stays in place.
        player.position = brat.transform.position;
        scene.Run(0.1f);
        Vector3 caughtAt = brat.transform.position;
        scene.Run(1f);
        Assert.Equal(caughtAt, brat.transform.position);
    }
}
