/*
 * Checks the features the player sets off by nearness, triggers or clicks. These are the talk
 * popup near an NPC, switching interactions within chains, spatial step triggers, double doors
 * with their furniture, the interact ray, proximity checks and occlusion zones. Helpers build the
 * player with a popup and NPC, a standard door, a walk through a doorway and a Fire1 click.
 * PlayerBuild.Turned judges door angles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace PlayerJobs;

public class TriggerDoorTests
{
    // The player with a TalkPopup and its trigger, an NPC beside it that follows it to z.
    private static System.Action<float> Talker(Scene scene, out PlayerRig rig)
    {
        // The rig goes both to the out parameter and to a local, because a lambda cannot capture
        // an out parameter.
        PlayerRig player = rig = scene.Player();
        TalkPopup popup = player.player.gameObject.AddComponent<TalkPopup>();
        popup.GUITex = new Texture2D(64, 64);
        BoxCollider near = player.player.gameObject.AddComponent<BoxCollider>();
        // The popup's 3-unit box reaches 1.5 either side of the player, so the one-unit NPC 1.5
        // ahead overlaps it.
        near.size = Vector3.one * 3f;
        near.isTrigger = true;
        NPC npc = scene.Box<NPC>(new Vector3(0f, 0f, 1.5f), 1f, false);
        return z =>
        {
            // The returned walk keeps the NPC 1.5 ahead of the player at every z, then runs 0.3 s
            // for the popup to fade.
            npc.transform.position = new Vector3(0f, 0f, z + 1.5f);
            player.Place(0f, z);
            scene.Run(0.3f);
        };
    }

    private static bool Shown
    {
        get { return GUI.drawn.Any(d => d.texture != null && d.color.a > 0f); }
    }

    [Fact]
    public void TalkPopupFadesInNearAnNpcAndOutWhenItLeavesOrAChainPlays()
    {
        Scene scene = new Scene();
        PlayerRig rig;
        Talker(scene, out rig);
        WaitStep wait = scene.Add<WaitStep>("Chain");
        wait.totalTime = 1f;
        StepManager chain = scene.Chain(wait);
        scene.Start();
        scene.Run(0.3f);
        // After 0.3 s near the NPC there is exactly one draw, at full alpha.
        Assert.Equal(1f, GUI.drawn.Single().color.a);
        chain.Play();
        scene.Run(0.3f);
        // While the one-second chain plays the popup fades out, and it comes back once the chain
        // ends.
        Assert.False(Shown);
        scene.Run(1f);
        Assert.True(Shown);
        // At z −5 the player's box ends at −3.5, clear of the NPC at 1.5, so the popup fades.
        rig.Place(0f, -5f);
        scene.Run(0.3f);
        Assert.False(Shown);
    }

    [Fact]
    public void TalkPopupTriggerHidesThePopupInsideItOnce()
    {
        Scene scene = new Scene();
        System.Action<float> walk = Talker(scene, out _);
        scene.Box<TalkPopupTrigger>(new Vector3(0f, 0f, 20f), 2f, true);
        scene.Start();
        // The NPC follows into the trigger at z 20, so the popup hides there. Back at 0 it shows,
        // and entering again no longer hides it.
        walk(20f);
        Assert.False(Shown);
        walk(0f);
        Assert.True(Shown);
        walk(20f);
        Assert.True(Shown);
    }

    [Fact]
    public void ActivateInteractionsStepSwitchesInteractionsMidChain()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(5f, 0f, 0f));
        // The item sits 0.6 ahead of the origin at eye height, while the player starts 5 units to
        // the side.
        scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        ActivateInteractionsStep on = scene.Add<ActivateInteractionsStep>("Chain");
        on.activateInteractions = true;
        WaitStep wait = on.gameObject.AddComponent<WaitStep>();
        wait.totalTime = 1f;
        StepManager chain = scene.Chain(on, wait), off = scene.Chain(scene.Add<ActivateInteractionsStep>("Chain"));
        // The second manager's disableInteractions is cleared; after its step plays with default
        // settings, the prompt is expected to fade out.
        off.disableInteractions = false;
        scene.Start();
        chain.Play();
        rig.Place(0f);
        Assert.True(StepManager.IsPlaying);
        // The first step turned interactions on, so the prompt reads Item even while the chain
        // still plays.
        Assert.Equal("Item", rig.PromptText);
        scene.Run(1.5f);
        off.Play();
        scene.Run(1.1f);
        Assert.Equal(0f, rig.prompt.labels[0].alpha);
    }

    [Fact]
    public void SpatialStepTriggerPlaysOnEnterOnlyWithItsItemThenSwitchesOff()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        SpatialStepTrigger zone = scene.Box<SpatialStepTrigger>(new Vector3(0f, 0f, 10f), 2f, true);
        zone.onEnter = true;
        // The zone plays on entry only while its item is held; the item is picked up with E at the
        // origin between the two visits.
        zone.item = scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f, false);
        Counter played = scene.Counted(out zone.triggeredStepManager);
        scene.Start();
        rig.Place(0f, 10f);
        rig.Place(0f);
        scene.Press(KeyCode.E);
        rig.Place(0f, 10f);
        scene.Run(0.5f);
        // The first visit, without the item, plays nothing. The second plays once, and the zone
        // then switches itself off.
        Assert.Equal(1f, played.total);
        Assert.False(zone.gameObject.activeSelf);
    }

    [Fact]
    public void SpatialStepTriggerPlaysAfterStayTimeOnItsKeyAndOnExit()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        SpatialStepTrigger zone = scene.Box<SpatialStepTrigger>(new Vector3(0f, 0f, 10f), 2f, true);
        zone.onExit = true;
        zone.totalStayTime = 1f;
        // With no key set a stay plays at once, so the timed zone has a key that is not pressed.
        zone.triggerKey = KeyCode.G;
        zone.deactivateOnTrigger = false;
        SpatialStepTrigger keyed = scene.Box<SpatialStepTrigger>(new Vector3(0f, 0f, 20f), 2f, true);
        keyed.triggerKey = KeyCode.F;
        Counter played = scene.Counted(out zone.triggeredStepManager);
        // Both zones share one manager, so played counts every play from either.
        keyed.triggeredStepManager = zone.triggeredStepManager;
        scene.Start();
        rig.Place(0f, 10f);
        scene.Run(0.5f);
        Assert.Equal(0f, played.total);
        scene.Run(0.6f);
        // The stay plays once the 1 s stay time has passed, though G is never pressed.
        Assert.Equal(1f, played.total);
        rig.Place(0f, 20f);
        // Leaving the timed zone plays on exit. Entering the keyed zone does not play until F is
        // pressed.
        Assert.Equal(2f, played.total);
        scene.Press(KeyCode.F);
        Assert.Equal(3f, played.total);
    }

    [Fact]
    public void TagStepTagsACartThatThenOpensTheDoor()
    {
        Scene scene = new Scene();
        scene.Player(new Vector3(0f, 0f, -10f));
        DoorFurnitureTrigger door = Door(scene);
        // A solid cart sits in the doorway from the start; untagged, it leaves the door shut.
        GameObject cart = scene.Box<BoxCollider>(Vector3.zero, 1f, false).gameObject;
        TagStep tag = scene.Add<TagStep>("Chain");
        tag.tagTargets = new[] { cart };
        tag.tag = "DoorOpener";
        StepManager chain = scene.Chain(tag);
        scene.Start();
        scene.Run(1f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, 0f));
        chain.Play();
        // Once TagStep gives the cart the DoorOpener tag, the doors are expected to swing fully
        // open within 3 s.
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, -90f) && PlayerBuild.Turned(door.rightDoor, 90f));
    }

    [Fact]
    public void DoorOpensShowsFurnitureAndClosesAndHidesItWhenThePlayerLeaves()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -5f));
        DoorFurnitureTrigger door = Door(scene);
        scene.Start();
        // The door hides its furniture as soon as the scene starts, with the player still 5 units
        // away.
        Assert.False(door.roomFurniture.activeSelf);
        WalkThrough(scene, rig, door.leftDoor, door.rightDoor, door.roomFurniture);
    }

    [Fact]
    public void RoomFurnitureStaysWhileThePlayerIsInTheRoomOrTheDoorIsOpen()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 5f));
        DoorFurnitureTrigger door = Door(scene);
        FurnitureTrigger room = scene.Box<FurnitureTrigger>(new Vector3(0f, 0f, -5f), 4f, true);
        room.furniture = door.roomFurniture;
        room.doors = new[] { door };
        // The room trigger now owns the furniture: the door's own reference is cleared, and the
        // door opens only on F.
        door.roomFurniture = null;
        door.roomFurnitureTrigger = room;
        door.openKey = KeyCode.F;
        scene.Start();
        rig.Place(0f);
        scene.Run(1f);
        // Standing in the doorway for a second without the key neither opens the door nor shows
        // the furniture.
        Assert.False(room.furniture.activeSelf);
        scene.Press(KeyCode.F);
        Assert.True(room.furniture.activeSelf);
        rig.Place(0f, -5f);
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, 0f));
        // Inside the room at z −5 the door has shut but the furniture stays; it hides only once
        // the player leaves to z 5.
        Assert.True(room.furniture.activeSelf);
        rig.Place(0f, 5f);
        Assert.False(room.furniture.activeSelf);
    }

    [Fact]
    public void DoorStepAndTheStreamerSetWhetherTheDoorMayOpen()
    {
        Scene scene = new Scene();
        scene.Player();
        DoorFurnitureTrigger door = Door(scene);
        door.canOpen = false;
        scene.Add<AssetStreamerManager>("Streamer").areas = 30;
        DoorStep step = scene.Add<DoorStep>("Chain");
        step.door = door;
        StepManager chain = scene.Chain(step);
        scene.Start();
        // The door starts barred. The test expects it shut at 0.4 s yet open by 3.4 s with the
        // player in the doorway, and shut again after DoorStep plays.
        scene.Run(0.4f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, 0f));
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, -90f));
        chain.Play();
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(door.leftDoor, 0f));
    }

    [Fact]
    public void BackupDoorSwingsOpenAndShutAndHidesTheFurniture()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -5f));
        DoorFurnitureTriggerBackup door = scene.Box<DoorFurnitureTriggerBackup>(Vector3.zero, 2f, true);
        door.leftDoor = scene.Add("Left", door.transform).transform;
        door.rightDoor = scene.Add("Right", door.transform).transform;
        door.leftOpenRotation = new Vector3(0f, -90f, 0f);
        door.rightOpenRotation = new Vector3(0f, 90f, 0f);
        door.roomFurniture = scene.Add("Furniture");
        scene.Start();
        // This variant's furniture is hidden by hand after Start, before the shared walk-through.
        door.roomFurniture.SetActive(false);
        WalkThrough(scene, rig, door.leftDoor, door.rightDoor, door.roomFurniture);
    }

    // The player walks into the doorway, where both doors swing open and the furniture shows, then
    // on through, after which they shut and the furniture hides.
    private static void WalkThrough(Scene scene, PlayerRig rig, Transform left, Transform right, GameObject furniture)
    {
        // The doorway trigger is 2 units wide at the origin, and z 5 is outside it.
        rig.Place(0f);
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(left, -90f) && PlayerBuild.Turned(right, 90f));
        Assert.True(furniture.activeSelf);
        rig.Place(0f, 5f);
        scene.Run(3f);
        Assert.True(PlayerBuild.Turned(left, 0f) && PlayerBuild.Turned(right, 0f));
        Assert.False(furniture.activeSelf);
    }

    private static void Fire(Scene scene)
    {
        Input.PressButton("Fire1");
        Engine.Frame(Scene.FrameTime);
        Input.ReleaseButton("Fire1");
        // Three seconds cover the swing before the angle is checked.
        scene.Run(3f);
    }

    [Fact]
    public void InteractRaySwingsADoorOpenAndShutInTurn()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        rig.camera.gameObject.AddComponent<InteractScript>();
        // The door box is 2 units ahead at eye height, in the ray's path.
        DoorOpen door = scene.Box<DoorOpen>(new Vector3(0f, 0.8f, 2f), 1f, false);
        door.openRotation = new Vector3(0f, 80f, 0f);
        scene.Start();
        Fire(scene);
        // Each Fire toggles the door: first 80° open, then back to 0.
        Assert.True(PlayerBuild.Turned(door.transform, 80f));
        Fire(scene);
        Assert.True(PlayerBuild.Turned(door.transform, 0f));
    }

    [Fact]
    public void InteractRayWithinThreeUnitsShowsTheInspectedObjectAndDropsIt()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -1f));
        rig.camera.gameObject.AddComponent<InteractScript>();
        inspectActivate inspect = scene.Box<inspectActivate>(new Vector3(0f, 0.8f, 3f), 1f, false);
        inspect.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        inspect.go = scene.Add("Note");
        scene.Start();
        inspect.go.SetActive(false);
        // From z −1 the box's front face at 2.5 is 3.5 away, beyond three units, so nothing
        // happens. From z 0 it is 2.5 away, so the note shows and the object ends below y 0.
        Fire(scene);
        Assert.False(inspect.go.activeSelf);
        rig.Place(0f);
        Fire(scene);
        Assert.True(inspect.go.activeSelf);
        Assert.True(inspect.transform.position.y < 0f);
    }

    [Fact]
    public void ProximityCheckSwitchesFurnitureOffBeyondItsLimit()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject chair = scene.Add<ProximityCheckFurniture>("Chair", null, new Vector3(0f, 0f, 4f)).gameObject;
        scene.Start();
        scene.Run(0.1f);
        Assert.True(chair.activeSelf);
        rig.Place(0f, -2f);
        // The chair 4 units ahead stays on, but with the player at z −2 it is 6 away and switched
        // off.
        Assert.False(chair.activeSelf);
    }

    [Fact]
    public void OcclusionCullingShowsOrHidesByTheHeadingAtEntryAndExit()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -5f));
        SimpleOclussionCulling zone = scene.Box<SimpleOclussionCulling>(Vector3.zero, 2f, true);
        zone.objects = new[] { scene.Add("Hall") };
        // A zone the player starts in shows its objects on the first frame.
        SimpleOclussionCulling porch = scene.Box<SimpleOclussionCulling>(new Vector3(0f, 0f, -5f), 2f, true);
        porch.objects = new[] { scene.Add("Porch") };
        scene.Start();
        // The porch zone holds the player's start, so it shows on the first frame while the hall
        // stays hidden.
        Assert.True(porch.objects[0].activeSelf);
        Assert.False(zone.objects[0].activeSelf);
        rig.Place(0f);
        Assert.True(zone.objects[0].activeSelf);
        // Turned to 150°, the player faces mostly back along −z when leaving through z 5, and the
        // hall's objects hide.
        rig.player.transform.rotation = Quaternion.Euler(0f, 150f, 0f);
        rig.Place(0f, 5f);
        Assert.False(zone.objects[0].activeSelf);
    }

    private static DoorFurnitureTrigger Door(Scene scene)
    {
        // A 2-unit doorway trigger at the origin, with two child leaves opening to −90° and 90°
        // and a furniture root that stays off until Start.
        DoorFurnitureTrigger door = scene.Box<DoorFurnitureTrigger>(Vector3.zero, 2f, true);
        door.leftDoor = scene.Add("Left", door.transform).transform;
        door.rightDoor = scene.Add("Right", door.transform).transform;
        door.leftOpenRotation = new Vector3(0f, -90f, 0f);
        door.rightOpenRotation = new Vector3(0f, 90f, 0f);
        door.roomFurniture = scene.Add("Furniture");
        return door;
    }
}
