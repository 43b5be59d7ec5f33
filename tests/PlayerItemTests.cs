/*
 * Exercises player-facing steps and components (movement and head locks, speed changes, running,
 * stopping the controller, carried items and NPCs) in a simulated scene with a player rig.
 * PlayerBuild adds shared helpers as extension methods. Counted builds a one-step chain whose
 * plays are tallied, so a test can hand that chain to an item or NPC and later read how often it
 * fired. Place moves the player and runs a frame so triggers and prompts see the new position. The
 * tests then set axes, press keys and run time before asserting on transforms, prompt text and
 * counters.
 */
using UnityEngine;
using Xunit;

namespace PlayerJobs;

static class PlayerBuild
{
    // A chain that adds one to the returned counter each time it plays.
    public static Counter Counted(this Scene scene, out StepManager manager)
    {
        Counter counter = scene.Add<Counter>("Counter");
        SendMessageStep send = scene.Add<SendMessageStep>("Chain");
        send.messageTarget = counter.gameObject;
        send.message = "Add";
        send.messageValue = 1f;
        manager = scene.Chain(send);
        return counter;
    }

    public static void Place(this PlayerRig rig, float x, float z = 0f)
    {
        rig.player.transform.position = new Vector3(x, 0f, z);
        // Without this frame, prompts and trigger checks would still act on the old position.
        Engine.Frame(Scene.FrameTime);
    }

    public static bool Turned(Transform t, float yaw)
    {
        // True when t's world rotation is within 2 degrees of a pure yaw of the given angle.
        return Quaternion.Angle(t.rotation, Quaternion.Euler(0f, yaw, 0f)) < 2f;
    }
}

public class PlayerItemTests
{
    [Fact]
    public void LockPlayerStepLocksMovementAndHeadApart()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        LockPlayerStep feetOnly = scene.Add<LockPlayerStep>("Chain"), headOnly = scene.Add<LockPlayerStep>("Chain");
        // feetOnly keeps only its movement lock, and headOnly keeps only its head lock.
        feetOnly.lockHead = headOnly.lockMovement = false;
        StepManager lockFeet = scene.Chain(feetOnly), lockHead = scene.Chain(headOnly);
        // The managers' own locks are turned off, so any locking observed comes from the steps
        // alone.
        lockFeet.lockPlayerMovement = lockFeet.lockPlayerHead = lockHead.lockPlayerMovement = lockHead.lockPlayerHead = false;
        scene.Start();
        Input.SetAxis("Vertical", 1f);
        Input.SetAxis("Mouse X", 1f);
        foreach (StepManager chain in new[] { lockFeet, lockHead })
        {
            chain.Play();
            Vector3 start = rig.player.transform.position;
            Quaternion body = rig.player.transform.rotation, head = rig.camera.transform.localRotation;
            scene.Run(0.5f);
            // Position holds still only under the feet-only chain, and body and camera rotation
            // only under the head-only chain. In the second pass the player must walk again, so
            // the first chain's movement lock no longer applies by then.
            Assert.Equal(chain == lockFeet, start == rig.player.transform.position);
            Assert.Equal(chain == lockHead, body == rig.player.transform.rotation);
            Assert.Equal(chain == lockHead, head == rig.camera.transform.localRotation);
        }
    }

    [Fact]
    public void MovementSpeedStepSetsTheMotorsSpeeds()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        MovementSpeedStep speed = scene.Add<MovementSpeedStep>("Chain");
        speed.characterMotor = rig.motor;
        speed.speed = 6f;
        StepManager chain = scene.Chain(speed);
        scene.Start();
        chain.Play();
        scene.Run(0.1f);
        // Backward and sideways input held for 1 s moves 6 units along each axis: speed 6 over one
        // second, with the diagonal not scaled down.
        Input.SetAxis("Vertical", -1f);
        Input.SetAxis("Horizontal", 1f);
        scene.Run(1f);
        Assert.Equal(6f, rig.player.transform.position.x, 3);
        Assert.Equal(-6f, rig.player.transform.position.z, 3);
    }

    [Fact]
    public void GardenRunRampsToRunSpeedOnlyAfterLeavingForward()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        // A trigger 2 units wide at the origin, with the player standing inside it.
        GardenRun run = scene.Box<GardenRun>(Vector3.zero, 2f, true);
        run.motor = rig.motor;
        run.runSpeed = 10f;
        run.runAccel = 5f;
        run.runPrompt = scene.Add<GUIPrompt>("Run Prompt");
        run.runPrompt.labels = new[] { scene.Add<UILabel>("Run Label", run.runPrompt.transform) };
        scene.Start();
        scene.Run(1f);
        // The right mouse button is held while the player leaves the box through its +z side.
        Input.Press(KeyCode.Mouse1);
        rig.Place(0f, 5f);
        scene.Run(1f);
        // A value of 8 after one second fits a rise of runAccel 5 per second from the 3 seen after
        // leaving backwards. One more second caps the speed at runSpeed 10 and shows the run
        // prompt.
        Assert.InRange(rig.motor.movement.maxSidewaysSpeed, 7.9f, 8.2f);
        scene.Run(1f);
        Assert.Equal(10f, rig.motor.movement.maxForwardSpeed);
        Assert.Equal(1f, run.runPrompt.labels[0].alpha);
        // Going back through the box and out at −z, then waiting 2 s, restores backward speed 3
        // and hides the prompt.
        rig.Place(0f);
        rig.Place(0f, -5f);
        scene.Run(2f);
        Assert.Equal(3f, rig.motor.movement.maxBackwardsSpeed);
        Assert.Equal(0f, run.runPrompt.labels[0].alpha);
    }

    [Fact]
    public void CharacterControllerActivateStepStopsTheBody()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        CharacterControllerActivateStep stop = scene.Add<CharacterControllerActivateStep>("Chain");
        stop.characterController = rig.controller;
        StepManager chain = scene.Chain(stop);
        scene.Start();
        chain.Play();
        scene.Run(0.1f);
        Input.SetAxis("Vertical", 1f);
        scene.Run(0.5f);
        // Forward input for 0.5 s after the step has played leaves the body at the origin.
        Assert.True(rig.player.transform.position == Vector3.zero);
    }

    [Fact]
    public void ItemIsPickedUpCarriedAndPlacedOnlyAtItsOwnDestination()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Item cup = scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        cup.itemName = "Cup";
        cup.itemDestination = scene.Box<ItemDestination>(new Vector3(4f, 0.8f, 0.6f), 0.2f, false);
        ItemDestination other = scene.Box<ItemDestination>(new Vector3(2f, 0.8f, 0.6f), 0.2f, false);
        // One counter per chain shows that pickup and placement each fire exactly once.
        Counter pickedUp = scene.Counted(out cup.pickUpStepManager), placed = scene.Counted(out cup.triggeredStepManager);
        scene.Start();
        scene.Run(1f);
        Assert.Equal("Cup", rig.PromptText);
        Assert.Equal(1f, rig.prompt.labels[0].alpha);
        scene.Press(KeyCode.E);
        // Picking up snaps the cup to the hand, turns its collider off, moves it to layer 2
        // (Unity's Ignore Raycast layer) and shows its destination.
        Assert.True(rig.hand.position == cup.transform.position);
        Assert.False(cup.collider.enabled);
        Assert.Equal(2, cup.gameObject.layer);
        Assert.True(cup.itemDestination.gameObject.activeSelf);
        Assert.Equal(1f, pickedUp.total);
        Input.SetAxis("Vertical", 1f);
        scene.Run(0.5f);
        Assert.False(rig.hand.position == cup.transform.position);
        Input.SetAxis("Vertical", 0f);
        // Another destination is made active and E is pressed at x = 2, to check that a
        // destination other than the cup's own does not take it.
        other.gameObject.SetActive(true);
        rig.Place(2f);
        scene.Press(KeyCode.E);
        rig.Place(4f);
        // Only at its own destination does the prompt read "Place Cup". E then sets the cup at
        // that destination's position, turns the collider back on, returns it to layer 0, and
        // hides that destination while the other stays active.
        Assert.Equal("Place Cup", rig.PromptText);
        scene.Press(KeyCode.E);
        Assert.True(cup.transform.position == new Vector3(4f, 0.8f, 0.6f));
        Assert.True(cup.collider.enabled);
        Assert.Equal(0, cup.gameObject.layer);
        Assert.False(cup.itemDestination.gameObject.activeSelf);
        Assert.True(other.gameObject.activeSelf);
        Assert.Equal(1f, placed.total);
    }

    [Fact]
    public void ItemStepForbidsAndAllowsPickingUpByMouse()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        Item cup = scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        ItemStep forbidding = scene.Add<ItemStep>("Chain"), allowing = scene.Add<ItemStep>("Chain");
        forbidding.item = allowing.item = cup;
        forbidding.canPickUp = false;
        // The forbidding chain is flagged as playing without calling Play. A left click then
        // neither prompts nor picks up. After the allowing chain runs, the prompt reads "Item" and
        // a left click parents the cup to the hand.
        scene.Chain(forbidding).playingSteps = true;
        StepManager allow = scene.Chain(allowing);
        scene.Start();
        scene.Press(KeyCode.Mouse0);
        Assert.Equal("", rig.PromptText);
        Assert.Null(cup.transform.parent);
        allow.Play();
        scene.Run(0.1f);
        Assert.Equal("Item", rig.PromptText);
        scene.Press(KeyCode.Mouse0);
        Assert.Equal(rig.hand, cup.transform.parent);
    }

    [Fact]
    public void NpcPlaysItsEventOrTakesTheListedItem()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        NPC npc = scene.Box<NPC>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        npc.prompt = "Talk";
        StepManager first, second, given;
        Counter firstCount = scene.Counted(out first), secondCount = scene.Counted(out second), givenCount = scene.Counted(out given);
        npc.events = new[] { first, second };
        // eventIndex 1 makes E play the second event only.
        npc.eventIndex = 1;
        Item cup = scene.Box<Item>(new Vector3(3f, 0.8f, 0.6f), 0.2f, false);
        cup.itemDestination = scene.Box<ItemDestination>(new Vector3(6f, 0.8f, 0.6f), 0.2f, false);
        npc.items = new[] { cup };
        npc.itemEvents = new[] { given };
        npc.takeItem = new[] { true };
        scene.Start();
        Assert.Equal("Talk", rig.PromptText);
        scene.Press(KeyCode.E);
        Assert.Equal(new[] { 0f, 1f }, new[] { firstCount.total, secondCount.total });
        // The player walks to the cup at x = 3, picks it up and comes back. E then plays the
        // listed item's event instead of the talk event. Because takeItem is true, the cup is
        // destroyed (Unity's == reports a destroyed object as null) and its destination is hidden.
        rig.Place(3f);
        scene.Press(KeyCode.E);
        rig.Place(0f);
        scene.Press(KeyCode.E);
        Assert.Equal(new[] { 0f, 1f, 1f }, new[] { firstCount.total, secondCount.total, givenCount.total });
        Assert.True(cup == null);
        Assert.False(cup.itemDestination.gameObject.activeSelf);
    }

    [Fact]
    public void NpcAnswersAListedItemByItsPlaceAndKeepsItUnlessTakeItem()
    {
        Scene scene = new Scene();
        // The player starts beside the cup at x = 3, so the first E picks it up.
        PlayerRig rig = scene.Player(new Vector3(3f, 0f, 0f));
        NPC npc = scene.Box<NPC>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        StepManager talk, given;
        Counter talked = scene.Counted(out talk), gave = scene.Counted(out given);
        npc.events = new[] { talk };
        Item cup = scene.Box<Item>(new Vector3(3f, 0.8f, 0.6f), 0.2f, false);
        // The cup is second in items, so itemEvents[1] and takeItem[1] apply to it. The talk chain
        // at index 0 is not played, and the cup stays in the hand.
        npc.items = new[] { scene.Box<Item>(new Vector3(9f, 0f, 0f), 0.2f, false), cup };
        npc.itemEvents = new[] { talk, given };
        npc.takeItem = new[] { true, false };
        scene.Start();
        scene.Press(KeyCode.E);
        rig.Place(0f);
        scene.Press(KeyCode.E);
        Assert.Equal(new[] { 0f, 1f }, new[] { talked.total, gave.total });
        Assert.Equal(rig.hand, cup.transform.parent);
    }

    [Fact]
    public void NpcEventIndexStepClampsTheIndexAndSetsCanInteract()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        NPC npc = scene.Box<NPC>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        npc.prompt = "Talk";
        // With canInteract off, E neither shows a prompt nor plays an event.
        npc.canInteract = false;
        StepManager first, second;
        Counter firstCount = scene.Counted(out first), secondCount = scene.Counted(out second);
        npc.events = new[] { first, second };
        NPCEventIndexStep set = scene.Add<NPCEventIndexStep>("Chain"), silence = scene.Add<NPCEventIndexStep>("Chain");
        set.npcs = new[] { npc };
        // Index 7 with only two events is clamped to 1, the last one. With canInteract left
        // unchanged, playing this step lets the NPC answer again, and E plays the second event.
        set.eventIndexes = new[] { 7 };
        silence.npcs = new[] { npc };
        silence.canInteract = false;
        StepManager wake = scene.Chain(set), mute = scene.Chain(silence);
        scene.Start();
        scene.Press(KeyCode.E);
        Assert.Equal("", rig.PromptText);
        wake.Play();
        scene.Run(0.1f);
        scene.Press(KeyCode.E);
        Assert.Equal("Talk", rig.PromptText);
        mute.Play();
        // After the silencing step has run, E shows no prompt and plays nothing, so the counts
        // stay at 0 and 1.
        scene.Run(1.1f);
        scene.Press(KeyCode.E);
        Assert.Equal(0f, rig.prompt.labels[0].alpha);
        Assert.Equal(new[] { 0f, 1f }, new[] { firstCount.total, secondCount.total });
    }
}
