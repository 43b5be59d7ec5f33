/*
 * Counts a collected vase shard when the Player-tagged collider enters the trigger, stops hint
 * tracking for this pickup and destroys it.
 */
using UnityEngine;

public class PuzzleShardPickup : MonoBehaviour
{
    public PotPuzzle potPuzzle;
    public PuzzleShard puzzleShard;

	// Use this for initialization
	void Start()
    {
	
	}

    public void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Hint.Instance.trackerManager.StopTracking(transform);
            potPuzzle.PuzzleShardCollected();
            Destroy(this.gameObject);
        }
    }
}
