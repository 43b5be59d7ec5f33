/*
 * Makes an object into an ingredient that can be picked up. It tags itself for the cooking camera,
 * remembers a home pose, claims a place marker with a matching name, and glides to any point it is
 * sent to over a set time. cookingMama reparents it and then calls startLerp or returnToOriginal.
 * Update eases the move, and when a startLerp move arrives it sends ObjectPlaced with its name up
 * the new parent chain, where markers, pots and platters react. returnToOriginal leaves isActive
 * alone, so going home reports nothing.
 */
using UnityEngine;

public class CookingIngredient : MonoBehaviour
{
    public TranTemp originalState;
    public string name = string.Empty;
    public string labelName = string.Empty;
    public bool endlessSupply;
    public bool destructQueue;
    float itemTimer;
    float maxitemTimer;
    Vector3 itemStart = Vector3.zero;
    Vector3 itemDest = Vector3.zero;
    public bool changeTag = true;
    public ParticleSystem effect;
    public Color colorEffect;
    public CookingMarker marker;
    Transform target;
    /// <summary>
    /// Snapshot of a transform's world position and rotation, its parent and its local scale;
    /// returnToOriginal uses only pos and parent.
    /// </summary>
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
    public bool isActive;
    public bool disableOnPlay;
    // Use this for initialization
    void Start()
    {
        // OnEnable has already run Init before Start, so Init runs twice at scene start. An item
        // with disableOnPlay is recorded and then hidden, and enabling it later runs Init again
        // from wherever it is then.
        Init();
        if(disableOnPlay)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void resetTime()
    {
        // Ends a move at once by jumping to its destination; the next Update finds the timer at
        // zero and, for a startLerp move, reports the arrival.
        if (itemTimer > 0)
        {
            itemTimer = 0;
            transform.position = itemDest;
        }
    }

    public void resetMarkers()
    {
        GameObject[] places = GameObject.FindGameObjectsWithTag("place");

        foreach (GameObject pla in places)
        {
            if (!pla.GetComponent<CookingMarker>()) continue;
            // Every free marker that shares this name is claimed, so with several matches all of
            // them get this referent and marker keeps the last one.
            if (pla.GetComponent<CookingMarker>().referent == null && pla.GetComponent<CookingMarker>().name == name)
            {

                marker = pla.GetComponent<CookingMarker>();
                marker.referent = transform;
            }
        }

    }

    public void Init()
    {
        // The knife keeps its tag; any other tag, including Untagged after a placement, goes back
        // to cookitem so the camera can take the item again.
        if (this.gameObject.tag != "cookitem" && this.gameObject.tag != "knife")
        {
            this.gameObject.tag = "cookitem";
        }

        if (name == string.Empty)
            name = this.gameObject.name;
        originalState = new TranTemp(this.transform);

        if(marker == null)
        {

            GameObject[] places = GameObject.FindGameObjectsWithTag("place");

            foreach (GameObject pla in places)
            {
                if(!pla.GetComponent<CookingMarker>()) continue;
                if (pla.GetComponent<CookingMarker>().referent == null && pla.GetComponent<CookingMarker>().name == name)
                {

                    marker = pla.GetComponent<CookingMarker>();
                    marker.referent = transform;
                }
            }
        }
    }

    void OnEnable()
    {
        Init();
    }

    public void setRef(CookingMarker r)
    {
        this.marker = r;
        
    }

    void reset()
    {
        itemDest = Vector3.zero;
    }

    public void SetDeathQueue()
    {
        destructQueue = true;

    }

    void Placed()
    {
        // cookingMama sends this at once on placement, before the item arrives. Untagging stops
        // later clicks from taking the item; otherwise the marker's pose, with the marker's
        // parent, becomes its new home.
        if (changeTag)
            gameObject.tag = "Untagged";
        else
            originalState = new TranTemp(marker.transform);

    }

    // Update is called once per frame
    void Update()
    {
        if (itemTimer > 0.0f)
        {
            itemTimer -= Time.deltaTime;

            // Cubic ease-out: with maxitemTimer 3 and 1.5 s left the ratio is 0.5, so amt is 1 -
            // 0.125 = 0.875 of the way.
            float amt = itemTimer / maxitemTimer;
            amt = 1f - (amt * amt * amt);

            transform.position = Vector3.Slerp(itemStart, itemDest, amt);
        }
        else
        {
            // Once the move ends, a queued item reports once and turns its collider off; an active
            // item reports once and clears isActive.
            if (destructQueue && isActive)
            {
                isActive = false;
                SendMessageUpwards("ObjectPlaced", name, SendMessageOptions.DontRequireReceiver);
                collider.enabled = false;
            }
            else if (isActive)
            {
                isActive = false;
                SendMessageUpwards("ObjectPlaced", name, SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    public void returnToOriginal(float t)
    {
        maxitemTimer = t;
        itemTimer = t;
        itemStart = transform.position;
        itemDest = originalState.pos;
        transform.parent = originalState.parent;
    }

    public void doEffect(Vector3 e)
    {
        if (effect == null) return;
        effect.transform.position = e;
        effect.startColor = this.colorEffect;
        effect.Stop();
        effect.Play();
    }

    public void startLerp(float t, Vector3 d)
    {
        isActive = true;
        maxitemTimer = t;
        itemTimer = maxitemTimer;
        itemStart = this.transform.position;
        itemDest = d;
    }
}
