/*
 * Drives a full board game through mouse clicks and the prompt label. Board builds 24 linked
 * spots, nine chips a side and two camera flights. The test then flies in, lets a scripted bot
 * play the player's side until the label reads the game-over prompt, and checks the flight back
 * out. The lines list that Board fills is what Closes reads to predict, before each click, whether
 * a turn completes a line and so must be followed by the removal prompt.
 */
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
    // The east-west lines as x, x, x, y on a 7 by 7 grid; swapped, the north-south lines.
    private static readonly int[,] Rows = { { 0, 3, 6, 0 }, { 1, 3, 5, 1 }, { 2, 3, 4, 2 }, { 0, 1, 2, 3 }, { 4, 5, 6, 3 }, { 2, 3, 4, 4 }, { 1, 3, 5, 5 }, { 0, 3, 6, 6 } };

    private Scene scene = new Scene();
    private mouseOverBehaviour board;
    private UILabel label;
    private GameObject question;
    private UIPanel panel;
    /// <summary>
    /// Indices 0 to 7 hold the east-west lines and 8 to 15 hold the north-south ones, in Rows
    /// order.
    /// </summary>
    private readonly List<boardPosition[]> lines = new List<boardPosition[]>();

    // 24 spots linked along their lines, nine chips a side, the label, a question, the flights.
    private StepManager Board()
    {
        board = scene.Add<mouseOverBehaviour>("Board Camera");
        board.gameObject.AddComponent<Camera>();
        board.nGUILabel = (label = scene.Add<UILabel>("Board Label")).gameObject;
        board.placeToDie = scene.Add("Graveyard", null, new Vector3(0f, -9f, 10f));
        question = scene.Add("Question");
        Dictionary<int, boardPosition> spots = new Dictionary<int, boardPosition>();
        // Each spot lies on one line of each direction, so the dictionary collapses the 48 slots
        // of the 16 lines to 24 spots, and the second line to reach a spot reuses it.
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
                // array1 gets the east-west line number, 1 to 8, and array2 the north-south one, 9
                // to 16; each ternary keeps whatever the spot's other line already set.
                three[i].array1 = line < 8 ? line + 1 : three[i].array1;
                three[i].array2 = line < 8 ? three[i].array2 : line + 1;
                // Rows lists coordinates in rising order, so each later spot is east (higher x) or
                // north (higher y) of the one before it.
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
            // Missing links are dropped, which leaves corners with two neighbours and line middles
            // with three or four.
            spot.adjacent = new[] { spot.north, spot.east, spot.south, spot.west }.Where(g => g != null).ToArray();
        }
        board.boardChips = spots.Values.Select(s => s.gameObject).ToArray();
        board.checkEastWestGameObjects = lines.Take(8).Select(l => l[1].gameObject).ToArray();
        board.checkNorthSouthGameObjects = lines.Skip(8).Select(l => l[1].gameObject).ToArray();
        board.playerChips = Chips("Player Piece", -7f);
        board.enemyChips = Chips("Enemy Piece", 7f);
        panel = scene.Add<UIPanel>("Board Panel", scene.Add<Camera>("GUI Camera").transform);
        // The test never plays the flight out itself, yet expects it to have run after game over.
        board.triggeredStepManager = Fly(false);
        return Fly(true);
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

    private StepManager Fly(bool into)
    {
        MorrisStep step = scene.Add<MorrisStep>(into ? "Sit At The Board" : "Leave The Board");
        step.morrisCamera = board;
        step.guiCamera = panel.transform.parent.camera;
        step.guiPanel = panel;
        step.startMorris = into;
        return scene.Chain(step);
    }

    private bool Closes(boardPosition to, boardPosition from)
    {
        // True when to lies on a line whose other spots all read "P", counting from as vacated by
        // the moving chip. With from null and to already occupied, it asks whether that chip sits
        // in a full line.
        return lines.Any(l => l.Contains(to) && l.All(s => s == to || (s != from && s.Vacancy == "P")));
    }

    private static boardPosition Spot(GameObject go)
    {
        playerPosition chip = go.GetComponent<playerPosition>();
        // A chip maps to the spot in its boardSpot; any other object is taken to be a spot itself.
        return (chip ? chip.boardSpot : go).GetComponent<boardPosition>();
    }

    private void Click(GameObject go)
    {
        Mouse.Click(board.camera, go.transform.position);
    }

    // A bot plays the player's side to the end; after each of its turns the label must ask for a
    // removal exactly when the turn closed a line of its own.
    [Fact]
    public void GameRunsFromTheFlightInToGameOverAndBack()
    {
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, -3f));
        StepManager enter = Board();
        scene.Start();
        question.SetActive(false);
        // A fixed seed makes any Random-driven play repeat from run to run.
        Random.seed = 1;
        enter.Play();
        // The flight in is over within 1.1 s: the panel is shown, and the player camera and cursor
        // lock are released.
        scene.Run(1.1f);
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
                // False sorts before true, so spots that close a line come first.
                boardPosition to = board.boardChips.Select(Spot).Where(s => s.Vacancy == "V").OrderBy(s => !Closes(s, null)).First();
                mill = Closes(to, null);
                Click(to.gameObject);
                Assert.Equal(!answered.Contains(to), question.activeSelf);
                if (question.activeSelf)
                {
                    // The first question is answered wrong, the rest right.
                    board.SendMessage(turn > 0 ? "answeredRight" : "answeredWrong");
                    // Turn 0 records null, so the spot answered wrongly still counts as unanswered
                    // and asks again if chosen later.
                    answered.Add(turn > 0 ? to : null);
                }
                Assert.False(question.activeSelf);
            }
            else if (label.text == Remove)
            {
                Click(board.enemyChips.First(c => c.GetComponent<playerPosition>().isPlaced));
            }
            else if (label.text == Move)
            {
                // Closing first; then every third turn opening a line, else keeping them.
                var move = (from chip in board.playerChips.Where(c => c.GetComponent<playerPosition>().isPlaced)
                            from next in Spot(chip).adjacent.Select(Spot).Where(s => s.Vacancy == "V")
                            orderby !Closes(next, Spot(chip)), Closes(Spot(chip), null) == (turn % 3 != 0)
                            select new { chip, next, mill = Closes(next, Spot(chip)) }).First();
                // The second sort key works by turn. On turns not divisible by 3, chips already in
                // a full line sort last, so that line is kept. On every third turn they sort
                // first, so the line is opened.
                mill = move.mill;
                Click(move.chip);
                // Done once: the second click on the chip must bring back the move prompt,
                // cancelling the selection, and the third click selects it again.
                if (!cancelled)
                {
                    Click(move.chip);
                    cancelled = label.text == Move;
                    Click(move.chip);
                }
                Click(move.next.gameObject);
            }
            string during = label.text;
            // Waiting past any "Correct" feedback lets the check see the prompt that follows the
            // turn.
            scene.Run(30f, () => label.text != during && !label.text.StartsWith("Correct"));
            Assert.Equal(mill, label.text == Remove);
            Assert.True(turn > 0 || label.text == "Incorrect. Player loses turn. Opponent is placing a piece.");
        }
        Assert.True(cancelled);
        Assert.Equal(Over, label.text);
        Assert.True(board.playerChips.Count(c => c.activeSelf) < 3 || board.enemyChips.Count(c => c.activeSelf) < 3);
        // Time for the flight out: the player's camera and cursor lock come back and the panel
        // fades to zero.
        scene.Run(1.1f);
        Assert.True(rig.camera.gameObject.activeSelf && Screen.lockCursor);
        Assert.Equal(0f, panel.alpha);
    }
}
