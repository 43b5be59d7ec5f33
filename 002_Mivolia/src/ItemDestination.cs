/*
 * Hides its own GameObject on Start and holds a per-destination pickup flag.
 */
using UnityEngine;

public class ItemDestination : MonoBehaviour
{
    public bool canPickUpAfterPlacement;

    private void Start()
    {
        this.gameObject.SetActive(false);
    }

    private void Update()
    {

    }
}
