/*
 * Checks that a chain freezes the player's movement, look and interaction while it plays. It
 * checks that the wait, message and deactivate steps run in that order, and that the player is
 * free again when the chain ends. Counter receives the message by name.
 */
using UnityEngine;
using Xunit;

public class SequenceTests
{
    [Fact]
    public void ChainLocksThePlayerAndRunsEachStepInTurn()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player();
        GameObject door = scene.Add("Door");
        GameObject receiver = scene.Add("Receiver");
        Counter counter = receiver.AddComponent<Counter>();
        GameObject chain = scene.Add("Chain");
        StepManager manager = chain.AddComponent<StepManager>();
        WaitStep wait = chain.AddComponent<WaitStep>();
        wait.totalTime = 0.5f;
        SendMessageStep send = chain.AddComponent<SendMessageStep>();
        send.messageTarget = receiver;
        send.message = "Add";
        send.messageValue = 2f;
        ActivateGameObjectStep activate = chain.AddComponent<ActivateGameObjectStep>();
        activate.gameObjects = new[] { door };
        activate.activate = false;
        // The three steps share one object, and their links and initialStep are set by hand here
        // instead of through Scene.Chain.
        wait.nextStep = send;
        send.nextStep = activate;
        manager.initialStep = wait;
        scene.Start();

        manager.Play();
        // Played again, as a stay trigger does, it still ends with one Stop.
        manager.Play();
        Assert.True(StepManager.IsPlaying);
        Input.SetAxis("Vertical", 1f);
        Input.SetAxis("Mouse X", 1f);
        Vector3 start = rig.player.transform.position;
        Quaternion look = rig.player.transform.rotation;
        // A quarter second is inside the 0.5 s wait, so nothing has moved and neither the message
        // nor the door step has run.
        scene.Run(0.25f);
        Assert.Equal(start, rig.player.transform.position);
        Assert.Equal(look, rig.player.transform.rotation);
        Assert.False(rig.interaction.active);
        Assert.Equal(0f, counter.total);
        Assert.True(door.activeSelf);

        // The chain should end within another half second. A total of 2, not 4, shows the message
        // went out once despite the double Play.
        scene.Run(0.5f, () => !StepManager.IsPlaying);
        Assert.False(StepManager.IsPlaying);
        Assert.Equal(2f, counter.total);
        Assert.False(door.activeSelf);
        Assert.True(rig.interaction.active);
        scene.Run(0.1f);
        Assert.True(rig.player.transform.position.z > start.z);
        Assert.NotEqual(look, rig.player.transform.rotation);
    }
}

public class Counter : MonoBehaviour
{
    public float total;

    /// <summary>
    /// Called by name through SendMessage with the step's messageValue; it adds rather than sets,
    /// so a repeat would show.
    /// </summary>
    void Add(float value)
    {
        total += value;
    }
}
