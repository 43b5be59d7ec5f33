using UnityEngine;
using Xunit;

public class CameraActorTests
{
    [Fact]
    public void CameraCutPutsTheCameraOnItsTargetInOneFrame()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject shot = scene.Add("Shot", null, new Vector3(3f, 2f, 1f));
        shot.transform.rotation = Quaternion.Euler(10f, 20f, 0f);
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<CameraCutStep>().go = shot;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        Engine.Frame(Scene.FrameTime);
        Chains.Near(shot.transform.position, rig.camera.transform.position);
        Chains.Near(shot.transform.forward, rig.camera.transform.forward);
        Assert.False(manager.playingSteps);
    }

    [Fact]
    public void CameraMoveFliesFromItsStartBackToTheCamerasOwnPose()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject from = scene.Add("From", null, new Vector3(0f, 0.8f, -8f));
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<CameraMoveStep>().start = from;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(0.25f);
        Assert.Equal(-7f, rig.camera.transform.position.z, 3);
        scene.Run(1f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Chains.Near(new Vector3(0f, 0.8f, 0f), rig.camera.transform.position);
    }

    [Fact]
    public void MoveCurvesGiveTheShareTheirCommentsState()
    {
        // Linear, EaseIn, EaseOut, EaseInEaseOut at a quarter and three quarters of the time.
        float[,] shares = { { 0.25f, 0.75f }, { 0.4375f, 0.9375f }, { 0.0625f, 0.5625f }, { 0.125f, 0.875f } };
        for (int curve = 0; curve < 4; curve++)
        {
            Scene scene = new Scene();
            PlayerRig rig = scene.Player();
            GameObject end = scene.Add("End", null, new Vector3(0f, 0.8f, 8f));
            GameObject crate = scene.Add("Crate", null, new Vector3(0f, 0.8f, 0f));
            GameObject cameraChain = scene.Add("Camera Chain");
            CameraMoveStep fly = cameraChain.AddComponent<CameraMoveStep>();
            fly.finish = end;
            fly.movement = (CameraMoveStep.Movement)curve;
            GameObject crateChain = scene.Add("Crate Chain");
            MoveStep move = crateChain.AddComponent<MoveStep>();
            move.go = crate;
            move.finish = end.transform;
            move.movement = (MoveStep.Movement)curve;
            StepManager cameraManager = Chains.Link(cameraChain);
            StepManager crateManager = Chains.Link(crateChain);
            scene.Start();

            cameraManager.Play();
            crateManager.Play();
            for (int quarter = 0; quarter < 2; quarter++)
            {
                scene.Run(quarter == 0 ? 0.25f : 0.5f);
                Assert.Equal(8f * shares[curve, quarter], rig.camera.transform.position.z, 3);
                Assert.Equal(8f * shares[curve, quarter], crate.transform.position.z, 3);
            }
            scene.Run(0.5f, () => !crateManager.playingSteps);
            Assert.False(cameraManager.playingSteps || crateManager.playingSteps);
        }
    }

    [Fact]
    public void CameraRotateTurnsTowardATargetThenOntoAnothersRotation()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject lamp = scene.Add("Lamp", null, new Vector3(5f, 0.8f, 0f));
        GameObject door = scene.Add("Door");
        door.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<CameraRotateStep>().turnToTarget = lamp.transform;
        CameraRotateStep match = chain.AddComponent<CameraRotateStep>();
        match.turnToTarget = door.transform;
        match.matchTargetRotation = true;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(0.5f);
        Assert.Equal(45f, rig.camera.transform.eulerAngles.y, 1);
        scene.Run(0.5f);
        Chains.Near(Vector3.right, rig.camera.transform.forward);
        scene.Run(1.1f, () => !manager.playingSteps);
        Chains.Near(Vector3.back, rig.camera.transform.forward);
    }

    [Fact]
    public void PlayerLookAtTurnsBodyAndCameraOntoTheLookAtChildWhileTheChainGoesOn()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject statue = scene.Add("Statue", null, new Vector3(5f, 0f, 0f));
        Transform face = scene.Add("LookAt", statue.transform, new Vector3(5f, 5.8f, 0f)).transform;
        GameObject sign = scene.Add("Sign");
        GameObject chain = scene.Add("Chain");
        PlayerLookAtStep look = chain.AddComponent<PlayerLookAtStep>();
        look.turnToTarget = statue.transform;
        look.waitUntilFinished = false;
        ActivateGameObjectStep show = chain.AddComponent<ActivateGameObjectStep>();
        show.gameObjects = new[] { sign };
        show.activate = false;
        chain.AddComponent<WaitStep>().totalTime = 1.5f;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        Engine.Frame(Scene.FrameTime);
        Assert.False(sign.activeSelf);
        Assert.True(rig.player.transform.eulerAngles.y < 1f);
        scene.Run(1.1f);
        Assert.Equal(90f, rig.player.transform.eulerAngles.y, 2);
        Chains.Near((face.position - rig.camera.transform.position).normalized, rig.camera.transform.forward);
        scene.Run(0.5f, () => !manager.playingSteps);
    }

    [Fact]
    public void RotateStepTurnsAnActorsYawAtItsSpeedBeforeTheChainGoesOn()
    {
        Scene scene = new Scene();
        scene.Player();
        GameObject guard = scene.Add("Guard");
        GameObject bird = scene.Add("Bird", null, new Vector3(5f, 3f, 0f));
        GameObject chain = scene.Add("Chain");
        RotateStep turn = chain.AddComponent<RotateStep>();
        turn.actor = guard;
        turn.turnToTarget = bird.transform;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(0.25f);
        Assert.Equal(45f, guard.transform.eulerAngles.y, 1);
        Assert.True(manager.playingSteps);
        scene.Run(0.5f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Chains.Near(Vector3.right, guard.transform.forward, 0.02f);
    }

    [Fact]
    public void RotateStepWithoutWaitingEndsTheChainAndTurnsOntoTheTargetsYaw()
    {
        Scene scene = new Scene();
        scene.Player();
        GameObject guard = scene.Add("Guard");
        GameObject door = scene.Add("Door");
        door.transform.rotation = Quaternion.Euler(30f, 180f, 0f);
        GameObject chain = scene.Add("Chain");
        RotateStep turn = chain.AddComponent<RotateStep>();
        turn.actor = guard;
        turn.turnToTarget = door.transform;
        turn.matchTargetRotation = true;
        turn.waitUntilFinished = false;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        Engine.Frame(Scene.FrameTime);
        Assert.False(manager.playingSteps);
        scene.Run(1f);
        Chains.Near(Vector3.back, guard.transform.forward, 0.02f);
    }

    private static CharacterController Walker(Scene scene, GameObject chain, GameObject target)
    {
        CharacterController npc = scene.Add<CharacterController>("Npc");
        MoveCharacterStep walk = chain.AddComponent<MoveCharacterStep>();
        walk.controller = npc;
        walk.target = target;
        walk.moveSpeed = 2f;
        walk.rotateSpeed = 360f;
        walk.trackMovement = true;
        return npc;
    }

    private static MoveStepWaypoint Waypoint(Scene scene, string name, Vector3 at, MoveStepWaypoint next)
    {
        MoveStepWaypoint waypoint = scene.Add<MoveStepWaypoint>(name, null, at);
        waypoint.nextWaypoint = next;
        return waypoint;
    }

    [Fact]
    public void MoveCharacterTurnsThenWalksAlongTheWaypointsWithTheCameraFollowing()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(-3f, 0f, -3f));
        MoveStepWaypoint last = Waypoint(scene, "B", new Vector3(2f, 5f, 2f), null);
        GameObject chain = scene.Add("Chain");
        CharacterController npc = Walker(scene, chain, Waypoint(scene, "A", new Vector3(2f, 0f, 0f), last).gameObject);
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(0.2f);
        Assert.Equal(Vector3.zero, npc.transform.position);
        Assert.True(rig.camera.transform.forward.x > 0.05f);
        scene.Run(0.5f);
        Assert.True(npc.transform.position.x > 0.5f);
        scene.Run(4f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Vector3 left = last.transform.position - npc.transform.position;
        Assert.True(new Vector2(left.x, left.z).magnitude < 0.2f);
        Assert.Equal(0f, npc.transform.position.y);
    }

    [Fact]
    public void MoveCharacterFallsWithGravityWhileNotGrounded()
    {
        Scene scene = new Scene();
        scene.Player(new Vector3(-3f, 0f, -3f));
        GameObject ledge = scene.Add("Ledge", null, new Vector3(0f, 0f, 3f));
        GameObject chain = scene.Add("Chain");
        CharacterController npc = Walker(scene, chain, ledge);
        npc.isGrounded = false;
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(0.5f);
        // Half of g times t squared, summed over 30 frames.
        Assert.Equal(-9.81f * 465f / 3600f, npc.transform.position.y, 2);
        Assert.Equal(1f, npc.transform.position.z, 2);
        scene.Run(1f, () => !manager.playingSteps);
    }

    [Fact]
    public void WaypointStepRelinksTheRouteTheNextWalkTakes()
    {
        Scene scene = new Scene();
        scene.Player(new Vector3(-3f, 0f, -3f));
        MoveStepWaypoint pond = Waypoint(scene, "Pond", new Vector3(0f, 0f, -2f), null);
        MoveStepWaypoint gate = Waypoint(scene, "Gate", new Vector3(0f, 0f, 1f), Waypoint(scene, "Well", new Vector3(0f, 0f, 4f), null));
        GameObject chain = scene.Add("Chain");
        WaypointStep relink = chain.AddComponent<WaypointStep>();
        relink.waypoint = gate;
        relink.nextWaypoint = pond;
        CharacterController npc = Walker(scene, chain, gate.gameObject);
        StepManager manager = Chains.Link(chain);
        scene.Start();

        manager.Play();
        scene.Run(4f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Assert.True(Vector3.Distance(pond.transform.position, npc.transform.position) < 0.2f);
    }

    [Fact]
    public void SceneStepLoadsItsSceneOrQuitsOnAnEmptyName()
    {
        foreach (string next in new[] { "Mivolia", "" })
        {
            Scene scene = new Scene();
            scene.Player();
            GameObject chain = scene.Add("Chain");
            chain.AddComponent<WaitStep>().totalTime = 0.1f;
            chain.AddComponent<SceneStep>().nextScene = next;
            StepManager manager = Chains.Link(chain);
            scene.Start();

            manager.Play();
            scene.Run(1f, () => !manager.playingSteps);
            Assert.Equal(next == "" ? null : next, Application.loadedLevelName);
            Assert.Equal(next == "", Application.quitRequested);
        }
    }
}

public static class Chains
{
    /// <summary>Links the steps on the object in the order they were added and adds its StepManager.</summary>
    public static StepManager Link(GameObject chain)
    {
        Step[] steps = chain.GetComponents<Step>();
        for (int i = 0; i + 1 < steps.Length; i++)
        {
            steps[i].nextStep = steps[i + 1];
        }
        StepManager manager = chain.AddComponent<StepManager>();
        manager.initialStep = steps[0];
        return manager;
    }

    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
    }
}
