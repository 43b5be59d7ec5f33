/*
 * Plays single camera, player or actor steps, or short chains of them, and checks poses partway
 * through and at the end. Each test builds a player rig and objects in the shared scene field and
 * adds steps to a chain object. It wraps them into a StepManager with Chain, starts the scene and
 * plays, then advances time with Run or Engine.Frame before asserting. Walker and Waypoint set up
 * the walking tests, and tests with several cases build a new Scene for each case.
 */
using UnityEngine;
using Xunit;

public class CameraActorTests
{
    private readonly Scene scene = new Scene();

    /// <summary>
    /// Compares vectors by the distance between them, tolerance 0.01 by default, and prints both
    /// vectors on failure.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void CameraCutPutsTheCameraOnItsTarget()
    {
        PlayerRig rig = scene.Player();
        GameObject shot = scene.Add("Shot", null, new Vector3(3f, 2f, 1f));
        shot.transform.rotation = Quaternion.Euler(10f, 20f, 0f);
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<CameraCutStep>().go = shot;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        // One frame is enough: the cut completes at once and the manager stops playing.
        Engine.Frame(Scene.FrameTime);
        Assert.False(manager.playingSteps);
        Near(shot.transform.position, rig.camera.transform.position);
        Near(shot.transform.forward, rig.camera.transform.forward);
    }

    [Fact]
    public void CameraMoveFliesToItsOwnPose()
    {
        PlayerRig rig = scene.Player();
        GameObject chain = scene.Add("Chain");
        // Only start is set; finish stays unset.
        chain.AddComponent<CameraMoveStep>().start = scene.Add("From", null, new Vector3(0f, 0.8f, -8f));
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(0.25f);
        // After a quarter second the camera has covered one eighth of the 8 units from z -8.
        Assert.Equal(-7f, rig.camera.transform.position.z, 3);
        scene.Run(1f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Near(new Vector3(0f, 0.8f, 0f), rig.camera.transform.position);
    }

    [Fact]
    public void MoveCurvesMatchTheirComments()
    {
        // Linear, EaseIn, EaseOut, EaseInEaseOut at a quarter and three quarters of the time.
        float[,] shares = { { 0.25f, 0.75f }, { 0.4375f, 0.9375f }, { 0.0625f, 0.5625f }, { 0.125f, 0.875f } };
        // Let s be the elapsed share of a one-second move; the linear row equals the time. The
        // rows then follow s, 1-(1-s)^2, s^2, and 2s^2 up to the middle then 1-2(1-s)^2. For index
        // 1 at s 0.25 that gives 1-0.5625 = 0.4375, so z should be 3.5.
        for (int curve = 0; curve < 4; curve++)
        {
            Scene scene = new Scene();
            PlayerRig rig = scene.Player();
            GameObject end = scene.Add("End", null, new Vector3(0f, 0.8f, 8f));
            end.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            GameObject crate = scene.Add("Crate", null, new Vector3(0f, 0.8f, 0f));
            GameObject chain = scene.Add("Chain"), crateChain = scene.Add("Crate Chain");
            CameraMoveStep fly = chain.AddComponent<CameraMoveStep>();
            fly.finish = end;
            fly.movement = (CameraMoveStep.Movement)curve;
            MoveStep move = crateChain.AddComponent<MoveStep>();
            move.go = crate;
            move.finish = end.transform;
            move.movement = (MoveStep.Movement)curve;
            // Both managers play together, so the camera and the crate move over the same time and
            // are checked against the same share.
            StepManager crateManager = scene.Chain(crateChain.GetComponents<Step>()), manager = scene.Chain(chain.GetComponents<Step>());
            scene.Start();
            manager.Play();
            crateManager.Play();
            for (int quarter = 0; quarter < 2; quarter++)
            {
                // Running 0.25 s and then 0.5 s more puts the checks at a quarter and at three
                // quarters of the move.
                scene.Run(quarter == 0 ? 0.25f : 0.5f);
                Assert.Equal(8f * shares[curve, quarter], rig.camera.transform.position.z, 3);
                Assert.Equal(8f * shares[curve, quarter], crate.transform.position.z, 3);
            }
            scene.Run(0.5f, () => !crateManager.playingSteps);
            Assert.False(crateManager.playingSteps);
            // End is turned 90 degrees in yaw, so the crate should finish facing +x.
            Near(Vector3.right, crate.transform.forward);
        }
    }

    [Fact]
    public void CameraRotateTurnsTowardOrOntoTargets()
    {
        PlayerRig rig = scene.Player();
        GameObject door = scene.Add("Door");
        door.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        GameObject chain = scene.Add("Chain");
        chain.AddComponent<CameraRotateStep>().turnToTarget = scene.Add("Lamp", null, new Vector3(5f, 0.8f, 0f)).transform;
        CameraRotateStep match = chain.AddComponent<CameraRotateStep>();
        match.turnToTarget = door.transform;
        match.matchTargetRotation = true;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(0.5f);
        // 45 degrees after 0.5 s is half of the quarter turn toward the lamp on the +x side.
        Assert.Equal(45f, rig.camera.transform.eulerAngles.y, 1);
        scene.Run(1.6f, () => !manager.playingSteps);
        // The second step copies the door's 180-degree yaw, so the camera ends facing -z.
        Near(Vector3.back, rig.camera.transform.forward);
    }

    [Fact]
    public void PlayerLookAtTurnsWhileTheChainGoesOn()
    {
        PlayerRig rig = scene.Player();
        GameObject statue = scene.Add("Statue", null, new Vector3(5f, 0f, 0f));
        Transform face = scene.Add("LookAt", statue.transform, new Vector3(5f, 5.8f, 0f)).transform;
        GameObject sign = scene.Add("Sign");
        GameObject chain = scene.Add("Chain");
        PlayerLookAtStep look = chain.AddComponent<PlayerLookAtStep>();
        look.turnToTarget = statue.transform;
        // Because the chain does not wait, it reaches the hide step in the very first frame while
        // the player is still turning.
        look.waitUntilFinished = false;
        ActivateGameObjectStep hide = chain.AddComponent<ActivateGameObjectStep>();
        hide.gameObjects = new[] { sign };
        hide.activate = false;
        chain.AddComponent<WaitStep>().totalTime = 1.5f;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        Engine.Frame(Scene.FrameTime);
        Assert.False(sign.activeSelf);
        Assert.True(rig.player.transform.eulerAngles.y < 1f);
        scene.Run(1.1f);
        // The statue is on +x, so the player's yaw ends at 90. The camera must aim at the LookAt
        // child 5.8 up, not at the statue's base.
        Assert.Equal(90f, rig.player.transform.eulerAngles.y, 2);
        Near((face.position - rig.camera.transform.position).normalized, rig.camera.transform.forward);
    }

    [Fact]
    public void RotateStepTurnsYawAtItsSpeedBlockingOrNot()
    {
        scene.Player();
        GameObject guard = scene.Add("Guard"), cook = scene.Add("Cook"), door = scene.Add("Door");
        door.transform.rotation = Quaternion.Euler(30f, 180f, 0f);
        GameObject chain = scene.Add("Chain");
        RotateStep turn = chain.AddComponent<RotateStep>();
        turn.actor = guard;
        // The bird is 3 units up, yet the guard must end facing flat along +x. It turns 45 degrees
        // in the first 0.25 s.
        turn.turnToTarget = scene.Add("Bird", null, new Vector3(5f, 3f, 0f)).transform;
        RotateStep match = chain.AddComponent<RotateStep>();
        match.actor = cook;
        // The door's 30-degree pitch is not copied: the cook is expected to end facing flat along
        // -z.
        match.turnToTarget = door.transform;
        match.matchTargetRotation = true;
        // The cook's turn does not hold the chain, so the manager stops after the guard while the
        // cook keeps turning; the extra second lets the cook finish.
        match.waitUntilFinished = false;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(0.25f);
        Assert.Equal(45f, guard.transform.eulerAngles.y, 1);
        scene.Run(0.5f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Near(Vector3.right, guard.transform.forward, 0.02f);
        scene.Run(1f);
        Near(Vector3.back, cook.transform.forward, 0.02f);
    }

    /// <summary>
    /// Adds a walking step for a new controller that moves 2 units and turns 360 degrees a second,
    /// with movement tracking on.
    /// </summary>
    private CharacterController Walker(GameObject chain, GameObject target)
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

    /// <summary>
    /// Waypoints are linked through nextWaypoint; passing null ends the route.
    /// </summary>
    private MoveStepWaypoint Waypoint(Vector3 at, MoveStepWaypoint next)
    {
        MoveStepWaypoint waypoint = scene.Add<MoveStepWaypoint>("Waypoint", null, at);
        waypoint.nextWaypoint = next;
        return waypoint;
    }

    [Fact]
    public void MoveCharacterWalksTheWaypointsTracked()
    {
        PlayerRig rig = scene.Player(new Vector3(-3f, 0f, -3f));
        // The last waypoint is 5 up, but the walk must keep the controller at y 0 and finish
        // within 0.2 of it on the ground plane.
        MoveStepWaypoint last = Waypoint(new Vector3(2f, 5f, 2f), null);
        GameObject chain = scene.Add("Chain");
        CharacterController npc = Walker(chain, Waypoint(new Vector3(2f, 0f, 0f), last).gameObject);
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(0.2f);
        // At 360 degrees a second, the quarter turn from +z toward the first waypoint on +x takes
        // 0.25 s, and the controller must not have moved yet at 0.2 s.
        Assert.Equal(Vector3.zero, npc.transform.position);
        // With tracking on, the player camera is expected to have turned partly toward +x.
        Assert.True(rig.camera.transform.forward.x > 0.05f);
        scene.Run(4f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Vector3 left = last.transform.position - npc.transform.position;
        Assert.True(new Vector2(left.x, left.z).magnitude < 0.2f);
        Assert.Equal(0f, npc.transform.position.y);
    }

    [Fact]
    public void MoveCharacterFallsWhileNotGrounded()
    {
        scene.Player(new Vector3(-3f, 0f, -3f));
        GameObject chain = scene.Add("Chain");
        CharacterController npc = Walker(chain, scene.Add("Ledge", null, new Vector3(0f, 0f, 3f)));
        // Marked as not grounded, so the walk must also fall.
        npc.isGrounded = false;
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        // 30 frames in 0.5 s makes each frame 1/60 s. The fall then sums 9.81*(1+2+...+30)/3600 =
        // 9.81*465/3600, about 1.27 units.
        scene.Run(0.5f);
        // Half of g times t squared, summed over 30 frames.
        Assert.Equal(-9.81f * 465f / 3600f, npc.transform.position.y, 2);
    }

    [Fact]
    public void WaypointStepRelinksTheRoute()
    {
        scene.Player(new Vector3(-3f, 0f, -3f));
        MoveStepWaypoint pond = Waypoint(new Vector3(0f, 0f, -2f), null);
        MoveStepWaypoint gate = Waypoint(new Vector3(0f, 0f, 1f), Waypoint(new Vector3(0f, 0f, 4f), null));
        GameObject chain = scene.Add("Chain");
        // This step is added before the walk, so gate's next waypoint becomes the pond before the
        // controller sets off. The npc must end at the pond, not at the waypoint at z 4.
        WaypointStep relink = chain.AddComponent<WaypointStep>();
        relink.waypoint = gate;
        relink.nextWaypoint = pond;
        CharacterController npc = Walker(chain, gate.gameObject);
        StepManager manager = scene.Chain(chain.GetComponents<Step>());
        scene.Start();
        manager.Play();
        scene.Run(4f, () => !manager.playingSteps);
        Assert.False(manager.playingSteps);
        Assert.True(Vector3.Distance(pond.transform.position, npc.transform.position) < 0.2f);
    }

    [Fact]
    public void SceneStepLoadsItsSceneOrQuitsOnAnEmptyName()
    {
        // A named scene must be loaded under that name; an empty name must request a quit and load
        // nothing.
        foreach (string next in new[] { "Mivolia", "" })
        {
            Scene scene = new Scene();
            scene.Player();
            GameObject chain = scene.Add("Chain");
            chain.AddComponent<SceneStep>().nextScene = next;
            StepManager manager = scene.Chain(chain.GetComponents<Step>());
            scene.Start();
            manager.Play();
            scene.Run(1f, () => !manager.playingSteps);
            Assert.Equal(next == "" ? null : next, Application.loadedLevelName);
            Assert.Equal(next == "", Application.quitRequested);
        }
    }
}
