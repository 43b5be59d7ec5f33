using UnityEngine;

/// <summary>
/// Plays emotes on the character's Animator through its integer "Emote" parameter.
/// </summary>
public class MythosAnimator : MonoBehaviour
{
	private Animator animator;

	public void Emote(EmoteState emote)
	{
		// Looked up on first use, so it also works before the character has been active.
		if (!animator) {
			animator = GetComponentInChildren<Animator>();
		}
		animator.SetInteger("Emote", (int)emote);
	}
}
