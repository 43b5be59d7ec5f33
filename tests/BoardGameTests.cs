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
    private mouseOverBehaviour board;
    private Camera cam;
    private UILabel label;
    private GameObject question;
    private UIPanel panel;
    private readonly List<boardPosition[]> lines = new List<boardPosition[]>();

    // The board as its scene wires it: 24 spots linked along their lines, nine chips a side, the
    // label, one question panel, and the chains that fly in and out.
    private StepManager Board()
    {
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
                if (!spots.TryGetValue(key, out three[i]))
                {
                    three[i] = spots[key] = scene.Add<boardPosition>("Spot", null, new Vector3(key / 7 - 3f, key % 7 - 3f, 10f));
                    three[i].tag = "Board Piece";
                    three[i].gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.6f;
                    three[i].nGUIQuestion = question;
                }
                three[i].array1 = line < 8 ? line + 1 : three[i].array1;
                three[i].array2 = line < 8 ? three[i].array2 : line + 1;
                if (i > 0 && line < 8)
                {
                    three[i - 1].east = three[i].gameObject;
                    three[i].west = three[i - 1].gameObject;
                }
                else if (i > 0)
                {
                    three[i - 1].north = three[i].gameObject;
                    three[i].south = three[i - 1].gameObject;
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
        board.triggeredStepManager = Fly(false, gui);
        return Fly(true, gui);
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

    private StepManager Fly(bool into, Camera gui)
    {
        MorrisStep step = scene.Add<MorrisStep>(into ? "Sit At The Board" : "Leave The Board");
        step.morrisCamera = board;
        step.guiCamera = gui;
        step.guiPanel = panel;
        step.startMorris = into;
        StepManager manager = step.gameObject.AddComponent<StepManager>();
        manager.initialStep = step;
        return manager;
    }

    private bool Completes(boardPosition to, boardPosition from)
    {
        return lines.Any(l => l.Contains(to) && l.All(s => s == to || (s != from && s.Vacancy == "P")));
    }

    private static boardPosition Spot(GameObject chip)
    {
        return (chip.GetComponent<playerPosition>() ? chip.GetComponent<playerPosition>().boardSpot : chip).GetComponent<boardPosition>();
    }

    // A bot plays the board side until the game ends; after each of its turns the label must ask
    // for a removal exactly when the turn closed a line.
    [Fact]
    public void GameRunsFromTheFlightInToGameOverAndBack()
    {
        scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -3f));
        StepManager enter = Board();
        scene.Start();
        question.SetActive(false);
        Random.seed = 1;
        enter.Play();
        scene.Run(0.5f);
        Assert.InRange(panel.alpha, 0.4f, 0.6f);
        scene.Run(0.6f);
        Assert.Equal(Vector3.zero, cam.transform.position);
        Assert.InRange(panel.alpha, 0.95f, 1f);
        Assert.False(rig.camera.gameObject.activeSelf || Screen.lockCursor);

        HashSet<boardPosition> answered = new HashSet<boardPosition>();
        bool cancelled = false;
        for (int turn = 0; turn < 300 && label.text != Over; turn++)
        {
            scene.Run(30f, () => new[] { Place, Remove, Move, Over }.Contains(label.text));
            bool mill = false;
            if (label.text == Place)
            {
                boardPosition to = board.boardChips.Select(Spot).Where(s => s.Vacancy == "V").OrderBy(s => !Completes(s, null)).First();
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
                // A closing move first; otherwise every third turn one that opens a line, else one
                // that keeps them.
                var move = (from chip in board.playerChips.Where(c => c.GetComponent<playerPosition>().isPlaced)
                            from next in Spot(chip).adjacent.Select(Spot).Where(s => s.Vacancy == "V")
                            orderby !Completes(next, Spot(chip)), Completes(Spot(chip), null) == (turn % 3 != 0)
                            select new { chip, next, mill = Completes(next, Spot(chip)) }).First();
                mill = move.mill;
                Mouse.Click(cam, move.chip.transform.position);
                if (!cancelled)
                {
                    Mouse.Click(cam, move.chip.transform.position);
                    cancelled = label.text == Move;
                    Mouse.Click(cam, move.chip.transform.position);
                }
                Mouse.Click(cam, move.next.transform.position);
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
        Assert.True(rig.camera.gameObject.activeSelf && Screen.lockCursor);
        Assert.Equal(0f, panel.alpha);
    }
}
