/*
 * Starts the assigned HermaphroditeAI chase on the first Player entry only; later entries do
 * nothing.
 */
using UnityEngine;

public class ChaseStartTrigger : MonoBehaviour
{
	public HermaphroditeAI hermaphrodite;
	private bool started;
	
	void OnTriggerEnter(Collider col)
	{
		if(!started && col.tag == "Player")
		{
			hermaphrodite.startChase();
			started = true;
		}
	}
}
