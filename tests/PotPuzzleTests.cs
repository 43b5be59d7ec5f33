using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PotPuzzleTests
{
    private Scene scene;
    private PlayerRig rig;
    private PotPuzzle puzzle;
    private PuzzleShard[] shards;

    // The vase room: the pot with six shards off their goals, its camera and view, both prompts,
    // Bibulus in front of the player and the hint display with its trackers.
    private void Room()
    {
        scene = new Scene();
        rig = scene.Player();
        puzzle = scene.Add<PotPuzzle>("Pot Puzzle");
        puzzle.pot = scene.Add("Pot", null, new Vector3(0f, 0f, 50f));
        Transform center = scene.Add("Center", puzzle.pot.transform, puzzle.pot.transform.position).transform;
        puzzle.center = center;
        puzzle.puzzleCam = scene.Add<Camera>("Puzzle Camera");
        puzzle.puzzleCam.tag = "MainCamera";
        puzzle.puzzleView = scene.Add("Puzzle View", null, new Vector3(0f, 0f, 46f)).transform;
        puzzle.shardPrompt = Prompt("Shard Prompt");
        puzzle.instructionsPrompt = Prompt("Instructions");
        shards = new PuzzleShard[6];
        for (int i = 0; i < 6; i++)
        {
            Vector3 goal = new Vector3(i % 3 * 0.4f - 0.4f, i < 3 ? 0.25f : -0.25f, -0.5f);
            shards[i] = scene.Add<PuzzleShard>("Shard", puzzle.pot.transform, center.position + goal * 2.4f - new Vector3(goal.x, 0f, goal.z) * 1.4f);
            shards[i].goalPos = goal;
            shards[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            scene.Add("Center", shards[i].transform, shards[i].transform.position);
        }
    }

    private GUIPrompt Prompt(string name)
    {
        GUIPrompt prompt = scene.Add<GUIPrompt>(name);
        prompt.labels = new[] { scene.Add<UILabel>(name + " Label", prompt.transform) };
        return prompt;
    }

    // Grabs the shard under the mouse and drags it by the mouse axes for the given frames.
    private void Drag(PuzzleShard shard, float x, float y, int frames)
    {
        Input.mousePosition = puzzle.puzzleCam.WorldToScreenPoint(shard.transform.position);
        Input.Press(KeyCode.Mouse0);
        Engine.Frame(Scene.FrameTime);
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        scene.Run(frames * Scene.FrameTime);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        Input.Release(KeyCode.Mouse0);
        Engine.Frame(Scene.FrameTime);
    }

    [Fact]
    public void ShardsGatheredThenPlacedRebuildTheVase()
    {
        Room();
        GameObject hintObject = scene.Add("Hint");
        hintObject.AddComponent<Hint>().hintText = scene.Add<Text>("Hint Text", hintObject.transform);
        TrackerManager trackers = hintObject.AddComponent<TrackerManager>();
        hintObject.GetComponent<Hint>().trackerManager = trackers;
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Image image = new GameObject("Tracker").AddComponent<Image>();
        image.transform.parent = prefabs.transform;
        HintTracker prefab = image.gameObject.AddComponent<HintTracker>();
        prefab.image = image;
        trackers.trackerPrefab = prefab;
        NPC bibulus = scene.Add<NPC>("Bibulus", null, new Vector3(0f, 0.8f, 9.2f));
        bibulus.gameObject.AddComponent<BoxCollider>();
        bibulus.canInteract = false;
        Transform objective = scene.Add("ObjectiveTarget", bibulus.transform, new Vector3(0f, 2f, 9.2f)).transform;
        StepManager talk = scene.Add<StepManager>("Talk");
        StepManager puzzleEvent = scene.Add<StepManager>("Ask For The Vase");
        SendMessageStep start = puzzleEvent.gameObject.AddComponent<SendMessageStep>();
        start.messageTarget = puzzle.gameObject;
        start.message = "StartPuzzle";
        puzzleEvent.initialStep = start;
        puzzleEvent.lockPlayerMovement = puzzleEvent.lockPlayerHead = false;
        bibulus.events = new[] { talk, puzzleEvent };
        puzzle.startNPC = bibulus;
        puzzle.hideBibulusHintTrigger = scene.Add<HideHintTrigger>("Hide Hint", null, new Vector3(0f, 0f, -30f));
        Transform[] pickups = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            PuzzleShardPickup pickup = scene.Add<PuzzleShardPickup>("Shard Pickup", null, new Vector3(0f, 0f, 2f + i));
            pickup.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            pickup.potPuzzle = puzzle;
            pickups[i] = pickup.transform;
        }
        StepManager thanks = scene.Add<StepManager>("Thanks");
        ActivateGameObjectStep open = thanks.gameObject.AddComponent<ActivateGameObjectStep>();
        GameObject door = scene.Add("Door");
        open.gameObjects = new[] { door };
        open.activate = false;
        thanks.initialStep = open;
        puzzle.finishEvent = thanks;
        scene.Start();
        puzzle.hideBibulusHintTrigger.gameObject.SetActive(false);
        Hint.Instance.ShowHint("Find the six vase shards", pickups);
        scene.Run(0.5f);
        Assert.Equal("0 / 6 Vase Shards Collected", puzzle.shardPrompt.labels[0].text);
        Assert.Equal(6, trackers.GetComponentsInChildren<HintTracker>().Count(t => t.image.color.a > 0.9f));

        Input.SetAxis("Vertical", 1f);
        scene.Run(0.85f);
        Assert.Equal("2 / 6 Vase Shards Collected", puzzle.shardPrompt.labels[0].text);
        scene.Run(3f, () => rig.player.transform.position.z > 8f);
        Input.SetAxis("Vertical", 0f);
        scene.Run(0.5f);
        Assert.Equal("Return to Bibulus", puzzle.shardPrompt.labels[0].text);
        HintTracker[] shown = trackers.GetComponentsInChildren<HintTracker>().Where(t => t.image.color.a > 0f).ToArray();
        Assert.Single(shown);
        Assert.Equal(rig.camera.WorldToScreenPoint(objective.position), shown[0].transform.position);

        scene.Press(KeyCode.E);
        Assert.False(rig.camera.gameObject.activeSelf);
        scene.Run(1.1f);
        Assert.Equal(puzzle.puzzleView.position, puzzle.puzzleCam.transform.position);
        Assert.False(Screen.lockCursor);
        foreach (PuzzleShard shard in shards)
        {
            float up = shard.goalPos.y > 0f ? -1f : 1f;
            Drag(shard, 0f, up, 10);
            Assert.Equal(shard.goalPos, shard.transform.localPosition);
        }
        Assert.True(Screen.lockCursor);
        scene.Run(10f, () => !door.activeSelf);
        Assert.InRange(puzzle.pot.transform.eulerAngles.y, 314f, 316f);
        scene.Run(1.1f);
        Assert.True(rig.camera.gameObject.activeSelf);
        Assert.False(puzzle.puzzleCam.gameObject.activeSelf);
    }

    [Fact]
    public void DragStaysNearThePotAndTheRotateKeyTurnsItInstead()
    {
        Room();
        scene.Start();
        puzzle.SendMessage("StartPuzzle");
        scene.Run(1.1f);
        PuzzleShard shard = shards[2];
        Drag(shard, 3f, 0f, 30);
        Assert.Equal(1f, Vector3.Distance(shard.center.position, puzzle.center.position), 3);
        Assert.NotEqual(shard.goalPos, shard.transform.localPosition);
        Assert.Equal("0 / 6 Vase Shards Collected", puzzle.shardPrompt.labels[0].text);

        Vector3 before = shard.transform.position;
        Input.Press(KeyCode.Space);
        Drag(shard, 2f, 1f, 3);
        Input.Release(KeyCode.Space);
        Assert.Equal(-30f, Mathf.DeltaAngle(0f, puzzle.pot.transform.eulerAngles.y), 1);
        Assert.Equal(Quaternion.Euler(0f, -30f, 0f) * (before - puzzle.center.position), shard.transform.position - puzzle.center.position, new Near());
    }
}

public class Near : System.Collections.Generic.IEqualityComparer<Vector3>
{
    public bool Equals(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, b) < 1e-3f;
    }

    public int GetHashCode(Vector3 v)
    {
        return 0;
    }
}
