/*
 * Hides the current hint when the player enters this trigger, optionally deactivating itself so it
 * fires only once.
 */
using UnityEngine;

public class HideHintTrigger : MonoBehaviour
{
    public bool disableOnTrigger = false;

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            Hint.Instance.HideHint();

            if (disableOnTrigger)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
