using System.Linq;
using UnityEngine;
using Xunit;

public class TriggerDoorTests
{
    // The player with a TalkPopup and its trigger, an NPC beside it that follows it to z.
    private static System.Action<float> Talker(Scene scene, out PlayerRig rig)
    {
        PlayerRig player = rig = scene.Player();
        TalkPopup popup = player.player.gameObject.AddComponent<TalkPopup>();
        popup.GUITex = new Texture2D(64, 64);
        BoxCollider near = player.player.gameObject.AddComponent<BoxCollider>();
        near.size = Vector3.one * 3f;
        near.isTrigger = true;
        NPC npc = scene.Box<NPC>(new Vector3(0f, 0f, 1.5f), 1f);
        return z =>
        {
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
        StepManager chain;
        scene.Chain<WaitStep>(out chain).totalTime = 1f;
        scene.Start();
        scene.Run(0.3f);
        Assert.Equal(1f, GUI.drawn.Single().color.a);
        chain.Play();
        scene.Run(0.3f);
        Assert.False(Shown);
        scene.Run(1f);
        Assert.True(Shown);
        rig.Place(0f, -5f);
        scene.Run(0.3f);
        Assert.False(Shown);
    }

    [Fact]
    public void TalkPopupTriggerHidesThePopupInsideItOnce()
    {
        Scene scene = new Scene();
        PlayerRig rig;
        System.Action<float> walk = Talker(scene, out rig);
        scene.Box<TalkPopupTrigger>(new Vector3(0f, 0f, 20f), 2f, true);
        scene.Start();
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
        scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f);
        StepManager chain, off;
        scene.Chain<ActivateInteractionsStep>(out chain).activateInteractions = true;
        chain.initialStep.nextStep = chain.gameObject.AddComponent<WaitStep>();
        ((WaitStep)chain.initialStep.nextStep).totalTime = 1f;
        scene.Chain<ActivateInteractionsStep>(out off);
        off.disableInteractions = false;
        scene.Start();
        chain.Play();
        rig.Place(0f);
        Assert.True(StepManager.IsPlaying);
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
        zone.item = scene.Box<Item>(new Vector3(0f, 0.8f, 0.6f), 0.2f);
        Counter played = scene.Counted(out zone.triggeredStepManager);
        scene.Start();
        rig.Place(0f, 10f);
        rig.Place(0f);
        scene.Press(KeyCode.E);
        rig.Place(0f, 10f);
        scene.Run(0.5f);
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
        zone.deactivateOnTrigger = false;
        SpatialStepTrigger keyed = scene.Box<SpatialStepTrigger>(new Vector3(0f, 0f, 20f), 2f, true);
        keyed.triggerKey = KeyCode.F;
        Counter played = scene.Counted(out zone.triggeredStepManager);
        keyed.triggeredStepManager = zone.triggeredStepManager;
        scene.Start();
        rig.Place(0f, 10f);
        scene.Run(0.5f);
        Assert.Equal(0f, played.total);
        scene.Run(0.6f);
        Assert.Equal(1f, played.total);
        rig.Place(0f, 20f);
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
        GameObject cart = scene.Box<BoxCollider>(Vector3.zero, 1f).gameObject;
        StepManager chain;
        TagStep tag = scene.Chain<TagStep>(out chain);
        tag.tagTargets = new[] { cart };
        tag.tag = "DoorOpener";
        scene.Start();
        scene.Run(1f);
        Assert.True(Build.Turned(door.leftDoor, 0f));
        chain.Play();
        scene.Run(3f);
        Assert.True(Build.Turned(door.leftDoor, -90f) && Build.Turned(door.rightDoor, 90f));
    }

    private static DoorFurnitureTrigger Door(Scene scene)
    {
        DoorFurnitureTrigger door = scene.Box<DoorFurnitureTrigger>(Vector3.zero, 2f, true);
        door.leftDoor = scene.Add("Left", door.transform).transform;
        door.rightDoor = scene.Add("Right", door.transform).transform;
        door.leftOpenRotation = new Vector3(0f, -90f, 0f);
        door.rightOpenRotation = new Vector3(0f, 90f, 0f);
        door.roomFurniture = scene.Add("Furniture");
        return door;
    }
}
