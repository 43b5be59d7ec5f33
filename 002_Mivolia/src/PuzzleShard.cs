/*
 * Snaps a draggable shard to its goal once it comes within snapDistance and reports the placement
 * to PotPuzzle once, after which it can no longer move.
 */
using UnityEngine;

// this is a quick & dirty puzzle class for the pot
public class PuzzleShard : MonoBehaviour
{
    public PotPuzzle puzzle;
    public Vector3 goalPos;
    public Transform center;
    public float snapDistance = 0.3f;
    public bool canMove = true;

    public static int placedCount = 0;

    void Start()
    {
        if (puzzle == null)
        {
            puzzle = (PotPuzzle)FindObjectOfType(typeof(PotPuzzle));
        }

        if (center == null)
        {
            center = transform.FindChild("Center");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove == true)
        {
            // Compared in local space, so goalPos is relative to the parent; with snapDistance 0.3
            // a shard 0.25 from the goal snaps.
            if (Vector3.Distance(transform.localPosition, goalPos) <= snapDistance)
            {
                transform.localPosition = goalPos;
                puzzle.PuzzleShardPlaced();
                canMove = false;
            }
        }
    }
}
