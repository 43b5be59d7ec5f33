/*
 * Plays the pot puzzle end to end through simulated input. The player walks forward over six shard
 * pickups and returns to the NPC, then presses E to open the puzzle view. The player spins the pot
 * and drags every shard onto its goal, after which the finish chain hides the door and control
 * goes back to the player's camera. The test and Drag share the fields, and Drag reads the
 * puzzle's camera, so puzzle must be set before any drag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PotPuzzleTests
{
    private Scene scene = new Scene();
    private PotPuzzle puzzle;
    private PuzzleShard[] shards = new PuzzleShard[6];

    // Grabs the shard under the mouse and drags it up or down by the mouse for ten frames.
    private void Drag(PuzzleShard shard, float up)
    {
        // The screen point comes from the puzzle camera, the one showing the pot during the drag.
        // The frames around the ten-frame move let the press and the release each be seen.
        Input.mousePosition = puzzle.puzzleCam.WorldToScreenPoint(shard.transform.position);
        Input.Press(KeyCode.Mouse0);
        Engine.Frame(Scene.FrameTime);
        Input.SetAxis("Mouse Y", up);
        scene.Run(10 * Scene.FrameTime);
        Input.SetAxis("Mouse Y", 0f);
        Input.Release(KeyCode.Mouse0);
        Engine.Frame(Scene.FrameTime);
    }

    [Fact]
    public void ShardsGatheredThenPlacedRebuildTheVase()
    {
        // The pot with six shards just off their goals, its camera and view, and the two prompts.
        PlayerRig rig = scene.Player();
        puzzle = scene.Add<PotPuzzle>("Pot Puzzle");
        puzzle.pot = scene.Add("Pot", null, new Vector3(0f, 0f, 50f));
        puzzle.center = scene.Add("Center", puzzle.pot.transform, puzzle.pot.transform.position).transform;
        puzzle.puzzleCam = scene.Add<Camera>("Puzzle Camera");
        puzzle.puzzleCam.tag = "MainCamera";
        puzzle.puzzleView = scene.Add("Puzzle View", null, new Vector3(0f, 0f, 46f)).transform;
        puzzle.shardPrompt = scene.Add<GUIPrompt>("Shard Prompt");
        UILabel shardText = scene.Add<UILabel>("Shard Count", puzzle.shardPrompt.transform);
        puzzle.shardPrompt.labels = new[] { shardText };
        puzzle.instructionsPrompt = scene.Add<GUIPrompt>("Instructions");
        for (int i = 0; i < 6; i++)
        {
            // Goals form two rows of three: x is −0.4, 0 or 0.4, y is 0.25 for shards 0–2 and
            // −0.25 for 3–5, and all sit 0.5 in front of the center.
            Vector3 goal = new Vector3(i % 3 * 0.4f - 0.4f, i < 3 ? 0.25f : -0.25f, -0.5f);
            // Each shard starts beyond its goal: its y is goal.y times 2.4. So shard 0 sits at y
            // 0.6, 0.35 above its goal, and shard 4 at −0.6, 0.35 below.
            shards[i] = scene.Add<PuzzleShard>("Shard", puzzle.pot.transform, puzzle.center.position + goal + goal.y * 1.4f * Vector3.up);
            shards[i].goalPos = goal;
            shards[i].gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
            // This child at the shard's own position is what the distance check on
            // shards[1].center reads.
            scene.Add("Center", shards[i].transform, shards[i].transform.position);
        }
        Hint hint = scene.Add<Hint>("Hint");
        hint.hintText = scene.Add<Text>("Hint Text", hint.transform);
        TrackerManager trackers = hint.trackerManager = hint.gameObject.AddComponent<TrackerManager>();
        GameObject prefabs = new GameObject("Prefabs");
        // The tracker template lives under an inactive object so it stays dormant; the visible
        // tracker is later looked up among the manager's children.
        prefabs.SetActive(false);
        Image image = scene.Add<Image>("Tracker", prefabs.transform);
        image.gameObject.AddComponent<HintTracker>().image = image;
        trackers.trackerPrefab = image.GetComponent<HintTracker>();
        NPC bibulus = puzzle.startNPC = scene.Add<NPC>("Bibulus", null, new Vector3(0f, 0.8f, 9.2f));
        bibulus.gameObject.AddComponent<BoxCollider>();
        bibulus.canInteract = false;
        Transform objective = scene.Add("ObjectiveTarget", bibulus.transform, new Vector3(0f, 2f, 9.2f)).transform;
        SendMessageStep ask = scene.Add<SendMessageStep>("Ask For The Vase");
        ask.messageTarget = puzzle.gameObject;
        ask.message = "StartPuzzle";
        StepManager asking = scene.Chain(ask);
        asking.lockPlayerMovement = asking.lockPlayerHead = false;
        // The second slot of events holds the chain that sends StartPuzzle to the puzzle; pressing
        // E near Bibulus after the pickups is expected to reach it.
        bibulus.events = new[] { null, asking };
        // Placed 30 units behind the start, away from the forward walk, so it is not entered in
        // this test.
        puzzle.hideBibulusHintTrigger = scene.Add<HideHintTrigger>("Hide Hint", null, Vector3.back * 30f);
        // Range(2, 6) yields z = 2 to 7, which gives six one-unit trigger pickups on the straight
        // line the player walks along.
        Transform[] pickups = Enumerable.Range(2, 6).Select(z => scene.Box<PuzzleShardPickup>(Vector3.forward * z, 1f, true)).Select(pickup =>
        {
            pickup.potPuzzle = puzzle;
            return pickup.transform;
        }).ToArray();
        ActivateGameObjectStep thanks = scene.Add<ActivateGameObjectStep>("Thanks");
        thanks.gameObjects = new[] { scene.Add("Door") };
        thanks.activate = false;
        puzzle.finishEvent = scene.Chain(thanks);
        scene.Start();
        hint.ShowHint("Find the six vase shards", pickups);
        scene.Run(0.5f);
        // Half a second in, no pickup has been reached yet, so the count reads zero.
        Assert.Equal("0 / 6 Vase Shards Collected", shardText.text);

        Input.SetAxis("Vertical", 1f);
        // Walking stops once the player passes z 8, beyond the last pickup at 7 and short of
        // Bibulus at 9.2; the four seconds only bound the loop.
        scene.Run(4f, () => rig.player.transform.position.z > 8f);
        Input.SetAxis("Vertical", 0f);
        scene.Run(0.5f);
        Assert.Equal("Return to Bibulus", shardText.text);
        // Exactly one tracker is visible, and it sits on the screen point of the objective above
        // Bibulus, so the hint has moved off the pickups.
        HintTracker shown = trackers.GetComponentsInChildren<HintTracker>().Single(t => t.image.color.a > 0f);
        Assert.Equal(rig.camera.WorldToScreenPoint(objective.position), shown.transform.position);

        scene.Press(KeyCode.E);
        // 1.1 s lets the camera reach the puzzle view, and the cursor is freed for dragging.
        scene.Run(1.1f);
        Assert.Equal(puzzle.puzzleView.position, puzzle.puzzleCam.transform.position);
        Assert.False(Screen.lockCursor);
        Input.Press(KeyCode.Space);
        Input.SetAxis("Mouse X", 2f);
        // Holding Space with Mouse X at 2 for three frames is expected to turn the pot to 330°,
        // 30° from its start.
        scene.Run(3 * Scene.FrameTime);
        Input.SetAxis("Mouse X", 0f);
        Input.Release(KeyCode.Space);
        Assert.Equal(330f, puzzle.pot.transform.eulerAngles.y, 1);
        // Shard 1 starts above its goal, so dragging up moves it away; the check expects it held
        // at one unit from the pot's center.
        Drag(shards[1], 1f);
        Assert.Equal(1f, Vector3.Distance(shards[1].center.position, puzzle.center.position), 3);
        foreach (PuzzleShard shard in shards)
        {
            // Dragging against the sign of goal.y moves each shard back toward its goal, where it
            // is expected to sit exactly.
            Drag(shard, -Mathf.Sign(shard.goalPos.y));
            Assert.Equal(shard.goalPos, shard.transform.localPosition);
        }
        Assert.True(Screen.lockCursor);
        // Once the last shard is placed, the cursor locks again and the finish chain switches the
        // door off; up to ten seconds are allowed.
        scene.Run(10f, () => !thanks.gameObjects[0].activeSelf);
        Assert.InRange(puzzle.pot.transform.eulerAngles.y, 314f, 316f);
        // Another 1.1 s returns the view to the player's camera and switches the puzzle camera
        // off.
        scene.Run(1.1f);
        Assert.True(rig.camera.gameObject.activeSelf);
        Assert.False(puzzle.puzzleCam.gameObject.activeSelf);
    }
}
