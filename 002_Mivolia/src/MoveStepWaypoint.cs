/*
 * Marks a point in a chain of moves, with an arrival radius. The Scene view draws the radius and a
 * ray to the next point.
 */
using UnityEngine;

public class MoveStepWaypoint : MonoBehaviour {
	public MoveStepWaypoint nextWaypoint;
	public float proximity = 0.2f;
	
	void OnDrawGizmos() 
	{
		Gizmos.DrawWireSphere(transform.position, proximity);
		if (nextWaypoint) {
			Gizmos.DrawRay(transform.position, nextWaypoint.transform.position - transform.position);
		}
	}
}
