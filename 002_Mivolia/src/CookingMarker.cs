/*
 * Turns its object into a named drop point tagged place, with its effect kept off until it is
 * highlighted.
 */
using UnityEngine;

public class CookingMarker : MonoBehaviour
{
    public string name;
    public string referentCookingItem = string.Empty;
    public string labelName = string.Empty;
    public Transform referent;
    public ParticleSystem effect;
    public bool disableColliderOnPlacement;
    public bool relayMessage2Object;
    // Use this for initialization
	void Awake ()
    {        
        name = this.gameObject.name;
        effect = this.GetComponent<ParticleSystem>() ;
        effect.Stop();
        this.gameObject.tag = "place";
	}
	
	void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    /// <summary>
    /// Reached through SendMessageUpwards when a child ingredient finishes moving onto it; it tells
    /// the children to start cooking and closes its collider to further placements.
    /// </summary>
    void ObjectPlaced()
    {
        
        this.BroadcastMessage("startCooking",SendMessageOptions.DontRequireReceiver);
        if (disableColliderOnPlacement)
            referent.collider.enabled = false;
        collider.enabled = false;
    }

}
