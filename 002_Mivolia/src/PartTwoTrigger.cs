/*
 * The first Player-tagged collider to enter calls moveToPartTwo on hermaphrodite once; later
 * entries do nothing.
 */
using UnityEngine;

public class PartTwoTrigger : MonoBehaviour
{
	public HermaphroditeAI hermaphrodite;
	private bool switched = false;
	
	void OnTriggerEnter(Collider col)
	{
		if (!this.switched && col.tag == "Player")
		{
			hermaphrodite.moveToPartTwo();
			switched = true;
		}
	}
}
