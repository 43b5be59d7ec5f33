using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardGameTests
{
    private const string Place = "Select an empty board position to place one of your pieces.";
    private const string Remove = "Select an opponent's piece to remove it from the board.";
    private const string Move = "Choose one of your pieces to move.";
    private const string Over = "The game is over.";
    // The east-west lines of the board as x, x, x, y on a 7 by 7 grid; with x and y swapped they
    // are the north-south lines.
    private static readonly int[,] Rows = { { 0, 3, 6, 0 }, { 1, 3, 5, 1 }, { 2, 3, 4, 2 }, { 0, 1, 2, 3 }, { 4, 5, 6, 3 }, { 2, 3, 4, 4 }, { 1, 3, 5, 5 }, { 0, 3, 6, 6 } };

    private Scene scene;
    private PlayerRig rig;
    private mouseOverBehaviour board;
    private Camera cam;
    private UILabel label;
    private GameObject question;
    private UIPanel panel;
    private StepManager enter;
    private readonly List<boardPosition[]> lines = new List<boardPosition[]>();

    // The board as its scene wires it: 24 spots linked along their lines, nine chips a side, the
    // label, one question panel, and the chains that fly in and out.
    private void Board()
    {
        scene = new Scene();
        rig = scene.Player(new Vector3(0f, 0f, -3f));
        board = scene.Add<mouseOverBehaviour>("Board Camera");
        cam = board.gameObject.AddComponent<Camera>();
        board.nGUILabel = (label = scene.Add<UILabel>("Board Label")).gameObject;
        board.placeToDie = scene.Add("Graveyard", null, new Vector3(0f, -9f, 10f));
        question = scene.Add("Question");
        Dictionary<int, boardPosition> spots = new Dictionary<int, boardPosition>();
        for (int line = 0; line < 16; line++)
        {
            boardPosition[] three = new boardPosition[3];
            for (int i = 0; i < 3; i++)
            {
                int a = Rows[line % 8, i], b = Rows[line % 8, 3];
                int key = line < 8 ? a * 7 + b : b * 7 + a;
                if (!spots.ContainsKey(key))
                {
                    spots[key] = scene.Add<boardPosition>("Spot", null, new Vector3(key / 7 - 3f, key % 7 - 3f, 10f));
                    spots[key].tag = "Board Piece";
                    spots[key].gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.6f;
                    spots[key].nGUIQuestion = question;
                }
                three[i] = spots[key];
                three[i].array1 = line < 8 ? line + 1 : three[i].array1;
                three[i].array2 = line < 8 ? three[i].array2 : line + 1;
            }
            for (int i = 0; i < 2; i++)
            {
                if (line < 8)
                {
                    three[i].east = three[i + 1].gameObject;
                    three[i + 1].west = three[i].gameObject;
                }
                else
                {
                    three[i].north = three[i + 1].gameObject;
                    three[i + 1].south = three[i].gameObject;
                }
            }
            lines.Add(three);
        }
        foreach (boardPosition spot in spots.Values)
        {
            spot.adjacent = new[] { spot.north, spot.east, spot.south, spot.west }.Where(g => g != null).ToArray();
        }
        board.boardChips = spots.Values.Select(s => s.gameObject).ToArray();
        board.checkEastWestGameObjects = lines.Take(8).Select(l => l[1].gameObject).ToArray();
        board.checkNorthSouthGameObjects = lines.Skip(8).Select(l => l[1].gameObject).ToArray();
        board.playerChips = Chips("Player Piece", -7f);
        board.enemyChips = Chips("Enemy Piece", 7f);
        panel = scene.Add<UIPanel>("Board Panel");
        Camera gui = scene.Add<Camera>("GUI Camera");
        enter = Fly("Sit At The Board", true, gui);
        board.triggeredStepManager = Fly("Leave The Board", false, gui);
    }

    private GameObject[] Chips(string tag, float x)
    {
        return Enumerable.Range(0, 9).Select(i =>
        {
            GameObject chip = scene.Add<playerPosition>(tag, null, new Vector3(x, i - 4f, 10f)).gameObject;
            chip.tag = tag;
            chip.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
            return chip;
        }).ToArray();
    }

    private StepManager Fly(string name, bool into, Camera gui)
    {
        StepManager manager = scene.Add<StepManager>(name);
        MorrisStep step = manager.gameObject.AddComponent<MorrisStep>();
        step.morrisCamera = board;
        step.guiCamera = gui;
        step.guiPanel = panel;
        step.startMorris = into;
        manager.initialStep = step;
        return manager;
    }

    private bool Completes(boardPosition to, boardPosition from)
    {
        return lines.Any(l => l.Contains(to) && l.All(s => s == to || (s != from && s.Vacancy == "P")));
    }

    private boardPosition SpotOf(GameObject chip)
    {
        return chip.GetComponent<playerPosition>().boardSpot.GetComponent<boardPosition>();
    }

    [Fact]
    public void GameRunsFromTheFlightInToGameOverAndBack()
    {
        Board();
        scene.Start();
        question.SetActive(false);
        Random.seed = 1;
        enter.Play();
        scene.Run(0.5f);
        Assert.InRange(panel.alpha, 0.4f, 0.6f);
        scene.Run(0.6f);
        Assert.Equal(Vector3.zero, cam.transform.position);
        Assert.InRange(panel.alpha, 0.95f, 1f);
        Assert.False(rig.camera.gameObject.activeSelf);
        Assert.False(Screen.lockCursor);

        HashSet<boardPosition> answered = new HashSet<boardPosition>();
        bool cancelled = false;
        for (int turn = 0; turn < 300 && label.text != Over; turn++)
        {
            scene.Run(30f, () => new[] { Place, Remove, Move, Over }.Contains(label.text));
            bool mill = false;
            if (label.text == Place)
            {
                boardPosition to = board.boardChips.Select(g => g.GetComponent<boardPosition>()).Where(s => s.Vacancy == "V").OrderBy(s => !Completes(s, null)).First();
                mill = Completes(to, null);
                Mouse.Click(cam, to.transform.position);
                Assert.Equal(!answered.Contains(to), question.activeSelf);
                if (question.activeSelf)
                {
                    // The first question is answered wrong, the rest right.
                    board.SendMessage(turn > 0 ? "answeredRight" : "answeredWrong");
                    answered.Add(turn > 0 ? to : null);
                }
                Assert.False(question.activeSelf);
            }
            else if (label.text == Remove)
            {
                Mouse.Click(cam, board.enemyChips.First(c => c.GetComponent<playerPosition>().isPlaced).transform.position);
            }
            else if (label.text == Move)
            {
                var moves = from chip in board.playerChips where chip.GetComponent<playerPosition>().isPlaced
                            from next in SpotOf(chip).adjacent where next.GetComponent<boardPosition>().Vacancy == "V"
                            select new { chip, to = next.GetComponent<boardPosition>(), mill = Completes(next.GetComponent<boardPosition>(), SpotOf(chip)) };
                var move = moves.OrderBy(m => !m.mill).ThenBy(m => Completes(SpotOf(m.chip), null) == (turn % 3 != 0)).First();
                mill = move.mill;
                Mouse.Click(cam, move.chip.transform.position);
                if (!cancelled)
                {
                    Mouse.Click(cam, move.chip.transform.position);
                    cancelled = label.text == Move;
                    Mouse.Click(cam, move.chip.transform.position);
                }
                Mouse.Click(cam, move.to.transform.position);
            }
            string during = label.text;
            scene.Run(30f, () => label.text != during && !label.text.StartsWith("Correct"));
            Assert.Equal(mill, label.text == Remove);
            Assert.True(turn > 0 || label.text == "Incorrect. Player loses turn. Opponent is placing a piece.");
        }
        Assert.True(cancelled);
        Assert.Equal(Over, label.text);
        Assert.True(board.playerChips.Count(c => c.activeSelf) < 3 || board.enemyChips.Count(c => c.activeSelf) < 3);
        scene.Run(1.1f);
        Assert.True(rig.camera.gameObject.activeSelf);
        Assert.Equal(0f, panel.alpha);
        Assert.True(Screen.lockCursor);
    }
}
