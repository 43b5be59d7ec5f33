/*
 * Runs the cooking station from the camera it sits on. Space and parchment clicks glide the camera
 * between the table, oven and recipe views. Fire1 clicks take ingredients into the hand, swap or
 * return them, place them on their marker, drop them or a chosen spice into a pot, toggle the
 * knife, and call knifed on Knifed objects. currentItem and grabbedItem record what is held. The
 * ingredients move themselves through startLerp and returnToOriginal, and report arriving to their
 * new parents.
 */
using UnityEngine;
using System.Collections;

public class cookingMama : MonoBehaviour
{
	public struct TranTemp
	{
		public Vector3 pos;
		public Quaternion rot;
		public Transform parent;
		public Vector3 scale;
		
		public TranTemp(Transform tran)
		{
			pos = tran.position;
			rot = tran.rotation;
			parent = tran.parent;
			scale = tran.localScale;
		}
	}

	public Transform hand;
	private Transform grabbedItem;
    private Camera cookCam;
	public GameObject placeHolder;
	private Vector3 origPos;
	public Transform knifeObj;
	public Transform ovenPos;
	public Transform tablePos;
	public Transform recipePos;
	public float lerpTimer;
	public GUIPrompt movementPrompt;
	private bool shldLerp;
	private Transform target;
	private Transform start;
    public TranTemp startItem;
	private Quaternion origRotation;
    private Vector3 st;
    public ParticleSystem spice;
    public static cookingMama Instance;
    public CookingIngredient knife;
    bool spiceEnabled;
    bool knifeEnabled;
    public float itemTimer;
    public Vector3 itemDest;
    public float mouseCamMoveRange = 20.0f;
    public System.Collections.Hashtable hashish;
    public bool zoomedIntoRecipe;
    CookingIngredient currentItem;
    public bool active = true;
    /// <summary>
    /// True while the camera is at or heading to the table view, false for the oven or recipe;
    /// Space and parchment clicks both flip it.
    /// </summary>
    private bool table = true;
    private string spiceName = string.Empty;
    public float maxitemTimer = 3.0f;

    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start ()
    {
        cookCam = this.GetComponent<Camera>();
        origRotation = transform.rotation;
    }

    void toggleKnife(bool b)
    {
        // A call with the current state does nothing, so toggleKnife(false) before taking an
        // ingredient is harmless when the knife is already away.
        if (knifeEnabled == b) return;

        knifeEnabled = b;
        if (knifeEnabled)
        {
            grabbedItem = knife.transform;
            // startLerp marks the knife active, so when it reaches the hand it sends ObjectPlaced
            // up through the hand's parents like any ingredient.
            knife.startLerp(maxitemTimer, hand.position);
            grabbedItem.parent = hand;
        }
        else
        {
            // Going back restores the knife's recorded parent; currentItem is not touched here.
            knife.returnToOriginal(maxitemTimer);
            grabbedItem = null;
        }
    }

    void togglePlaceHolderEffect(string name)
    {
        foreach (Transform child in placeHolder.transform)
        {
            if (child.gameObject.name == name)
            {
                child.particleSystem.Play();
            }
        }
    }

    /// <summary>
    /// Needs a held ingredient, since currentItem must not be null. It stops the marker highlight,
    /// sends the item home, and clears both held references and any armed spice.
    /// </summary>
    public void ResetCurrentItem()
    {
        spiceEnabled = false;
        if (currentItem.marker != null)
        {
            currentItem.marker.effect.Stop();
        }
        currentItem.returnToOriginal(maxitemTimer);
        grabbedItem = null;
        currentItem = null;
    }

    void Update()
    {
        if (movementPrompt)
        {
            if (cookCam.gameObject.activeInHierarchy && active && !zoomedIntoRecipe)
                movementPrompt.isDisplaying = true;
            else
                movementPrompt.isDisplaying = false;
        }
	    
        if (itemTimer > 0.0f)
        {
            itemTimer -= Time.deltaTime;
        }

        // Space alternates table and oven views and also flips table, so it shares that flag with
        // the recipe zoom; from the recipe it goes back to the table.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (table)
                target = ovenPos;
            else
                target = tablePos;

            // A moving item is snapped to its destination first, since that destination is a world
            // position taken before the camera starts to move.
            if (currentItem != null)
                currentItem.resetTime();

            start = transform;
            st = transform.position;
            table = !table;
            // Space never lands on the recipe, so it also leaves the recipe zoom.
            zoomedIntoRecipe = false;
            shldLerp = true;
            lerpTimer = 2.0f;
        }

        if (lerpTimer > 0.0f)
        {
            lerpTimer -= Time.deltaTime;
            // Each frame covers a share of the remaining way, 1 - lerpTimer / 2, which grows from
            // 0 to 1; at lerpTimer 1 it covers half of what is left. On the last frame the share
            // passes 1 and Lerp clamps it, so the camera lands exactly on target.
            transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, 1.0f - lerpTimer / 2.0f);
            transform.position = Vector3.Lerp(transform.position, target.position, 1.0f - lerpTimer / 2.0f);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
		{
			// put back item in original place
			if(grabbedItem != null)
			{
				// Otherwise the held object is the knife, which is put back.
				if(currentItem != null)
					ResetCurrentItem();
				else
					toggleKnife(false);
			}
		}
/////////////////////////////////////////////////RAYCAST CHECK//////////////////////////////////////////////////////////////

        if (Input.GetButtonDown("Fire1"))
        {
            Ray ray = cookCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit rh;
            // Each section below tests the same hit and only some of them return, so one click can
            // pass through several sections in turn.
            if (Physics.Raycast(ray,out rh,100))
            {
                /////////////////////////////////////////RECIPE RAYCASTER///////////////////////////////////////////////
                if (rh.collider.tag == "parchment")
                {
                    // No view change while the held item is still gliding.
                    if (currentItem && currentItem.isActive)
                    {
                        return;
                    }

                    // From the table the parchment zooms into the recipe; from the recipe or the
                    // oven view it goes back to the table.
                    if (table)
                    {
                        target = recipePos;
                        zoomedIntoRecipe = true;
                    }
                    else
                    {
                        target = tablePos;
                        zoomedIntoRecipe = false;
                    }

                    if (currentItem != null)
                        currentItem.resetTime();

                    start = transform;
                    st = transform.position;
                    table = !table;
                    shldLerp = true;
                    lerpTimer = 2.0f;
                    return;
                }
                ////////////////////////////////////////KNIFE RAYCASTER/////////////////////////////////////////////////////
                if (rh.collider.tag == "knife")
                {
                    // Taking the knife while holding an ingredient first sends that ingredient
                    // home; clicking the knife while it is held puts it back.
                    if (grabbedItem)
                    {
                        if (grabbedItem.tag != "knife" && currentItem)
                        {
                            ResetCurrentItem();
                        }
                    }
                    toggleKnife(!knifeEnabled);
                }
                ///////////////////////////////////////KNIFING///////////////////////////////////////////////////////////
                if (knifeEnabled)
                {
                    // With the knife in hand, any hit object carrying Knifed gets knifed() and the
                    // click ends there.
                    Knifed knifedItem = rh.transform.GetComponent<Knifed>();
                    if (knifedItem != null)
                    {
                        knifedItem.knifed();
                        return;
                    }
                }
                ////////////////////////////////////////COOKING ITEM RAYCASTER////////////////////////////////////////////////
                if (rh.collider.tag == "cookitem" && !zoomedIntoRecipe)
                {
                    spiceEnabled = false;
                    // With nothing held, the clicked ingredient is taken: the knife is put away,
                    // the item is parented to the hand and glides there, and its marker lights up.
                    // A cookitem without CookingIngredient leaves currentItem null and the click
                    // goes on.
                    if (currentItem == null)
                    {
                        currentItem = rh.collider.GetComponent<CookingIngredient>();
                        if (currentItem != null)
                        {
                            toggleKnife(false);
                            grabbedItem = rh.transform;
                            currentItem.startLerp(maxitemTimer, hand.position);
                            grabbedItem.parent = hand;
                            if (currentItem.marker != null)
                            {
                                currentItem.marker.effect.Play();
                            }

                            return;
                        }
                    }


                    if (currentItem != null)
                    {
                        // Clicking the held item again returns it. Clicking another one swaps
                        // them: the old one goes home and the new one is taken the same way.
                        if (currentItem.transform == rh.transform)
                        {
                            ResetCurrentItem();
                            return;
                        }
                        else
                        {
                            spiceEnabled = false;
                            if (currentItem.marker != null)
                            {
                                currentItem.marker.effect.Stop();
                            }
                            currentItem.returnToOriginal(maxitemTimer);

                            grabbedItem = null;
                            currentItem = null;

                            currentItem = rh.collider.GetComponent<CookingIngredient>();
                            toggleKnife(false);
                            grabbedItem = rh.transform;
                            currentItem.startLerp(maxitemTimer, hand.position);


                            grabbedItem.parent = hand;
                            if (currentItem.marker != null)
                            {
                                currentItem.marker.effect.Play();
                            }
                            return;
                        }
                    }
                }


                ////////////////////////////////////////PLACING ITEMS//////////////////////////////////////////////////////////
                if (rh.collider.tag == "place" && currentItem != null)
                {
                    spiceEnabled = false;
                    // An item is accepted only on the marker it claimed; any other place click
                    // only disarms the spice.
                    if (currentItem && currentItem.marker != null && currentItem.marker.transform == rh.transform)
                    {
                       

                        // Parenting comes before startLerp so the arrival message goes up through
                        // the marker and its parents, which start cooking and count placements.
                        // Placed is sent at once, before the item arrives.
                        currentItem.transform.parent = rh.transform;
                        currentItem.startLerp(maxitemTimer, rh.transform.position);

                        if (currentItem.marker != null)
                        {
                            currentItem.marker.effect.Stop();
                        }
                        currentItem.SendMessage("Placed", SendMessageOptions.DontRequireReceiver);
                        currentItem = null;
                        grabbedItem = null;
                    }
                }


                /////////////////////////////////////FINAL EFECT////////////////////////////////////////////////////////
                if (rh.collider.tag == "meltingpot")
                {
                    // Needs a held item or an armed spice; when both apply, the spice name is the
                    // one tested.
                    if (currentItem != null || spiceEnabled)
                    {
                        UnityEngine.Debug.Log(rh.collider.name);
                        meltingPot mPot = rh.collider.GetComponent<meltingPot>();

                        string nameToCompare;
                        if (spiceEnabled)
                        {
                            nameToCompare = spiceName;
                        }
                        else
                            nameToCompare = currentItem.name;
                        // findIngredient marks a matching recipe entry as used and may finish the
                        // pot during this call.
                        if (mPot.findIngredient(nameToCompare))
                        {
                            // An accepted item is moved into the pot and queued to report
                            // ObjectPlaced when it arrives; endless-supply items, and a held item
                            // when a spice was added, stay in hand.
                            if (currentItem && !currentItem.endlessSupply && !spiceEnabled)
                            {
                                currentItem.SetDeathQueue();
                                currentItem.transform.parent = rh.transform;
                                currentItem.startLerp(maxitemTimer, rh.transform.position);
                                if (currentItem.marker != null)
                                {
                                    currentItem.marker.effect.Stop();
                                }
                                grabbedItem = null;
                                currentItem = null;
                            }
                        }
                        // The effect plays only when the item is still held, that is when it was
                        // rejected, has endless supply or a spice was added.
                        if (currentItem)
                            currentItem.doEffect(rh.point);

                        // One pot click uses up the armed spice whether or not it matched.
                        spiceEnabled = false;
                        
                    }
                }

                if (rh.collider.tag == "spice")
                {
                    // A spice is known by its collider object's name and takes its colour from
                    // that object's material.
                    spiceName = rh.collider.name;
                    spice.startColor = rh.collider.renderer.material.color;
                    spiceEnabled = true;
                }

                // While a spice is armed, every click that reaches this point puffs spice at the
                // hit point, this one included; the ingredient, placing and pot sections disarm it
                // when they are entered.
                if (spiceEnabled)
                {
                    spice.transform.position = rh.point;
                    spice.Play();
                }
            }
        }
	}
}
