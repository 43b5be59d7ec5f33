/*
 * Sends this trigger's hint to Hint when the player enters it, picking the delayed, counted or
 * immediate form.
 */
using UnityEngine;

public class HintTrigger : MonoBehaviour
{
    public string hint;
    public Transform[] targets;
    public float time;
    public int count;
    public bool disableOnTrigger = false;

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            // A positive time takes precedence over count. Only when both are zero or less is the
            // hint shown immediately.
            if (time > 0f)
            {
                Hint.Instance.ShowHint(hint, targets, time);
            }
            else if (count > 0)
            {
                Hint.Instance.ShowHint(hint, targets, count);
            }
            else
            {
                Hint.Instance.ShowHint(hint, targets);
            }

            if (disableOnTrigger)
            {
                // With disableOnTrigger set, the hint can be sent only once.
                gameObject.SetActive(false);
            }
        }
    }
}
