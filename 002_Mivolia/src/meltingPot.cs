/*
 * A pot that holds a recipe list. cookingMama calls findIngredient on each drop. When every entry
 * has been used, change plays the finishing step, fires the effects, and either turns the pot into
 * an endless-supply ingredient or swaps in a replacement object. ObjectPlaced, sent up when a
 * dropped item arrives, shows that entry's effect again.
 */
using UnityEngine;

public class meltingPot : MonoBehaviour
{
    [System.Serializable]
    public class Ingredient
    {
        public string ingredientName;
        public GameObject effect;
        public bool used;
    }
    public GameObject cookingmama;
    public GameObject playercam;

    public Ingredient[] recipes;
	private int maxCount;
	private int currentCnt;
    public GameObject replacement;

    public ParticleSystem finalEffect;

    public bool selfDestruct;

    public StepManager step;

    public string labelName = string.Empty;
    public string resultantName = string.Empty;
	// Use this for initialization
	void Start ()
    {
        if (labelName == string.Empty)
        {
            labelName = "I NEED A NAME!";
        }

        maxCount = recipes.Length;
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void change()
    {

        // With a step set, finishing also hands control back: the cooking camera object goes off
        // and the player camera comes on.
        if (step != null)
        {
            UnityEngine.Debug.Log("Done cooking");
            step.Play();
            cookingmama.SetActive(false);
            playercam.SetActive(true);
        }

        if(finalEffect)
        {
            finalEffect.transform.position = transform.position;
            finalEffect.Play();
        }

        if (particleSystem)
        {
            particleSystem.Play();
        }

        if (replacement == null)
        {
            this.gameObject.tag = "cookitem";
            // The tag is set first so the new ingredient's Init keeps it. cookCam finds meltingPot
            // before CookingIngredient, so the label stays the pot's.
            CookingIngredient ci = this.gameObject.AddComponent<CookingIngredient>();
            ci.endlessSupply = true;
            ci.name = resultantName;
        }
        else
        {
            replacement.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }

    void ObjectPlaced(string n)
    {
        for (int i = 0; i < maxCount; i++)
        {
            if (recipes[i].ingredientName == n)
            {
                if (recipes[i].effect != null)
                {
                    recipes[i].effect.SetActive(true);
                }

                return;
            }
        }
    }

    public bool findIngredient(string ing)
    {
        for (int i = 0; i < maxCount; i++)
        {
            // Each entry is used once, so a name listed twice needs two drops and any further drop
            // of it is refused. With 3 entries, change runs on the call that uses the third.
            if (recipes[i].ingredientName == ing)
            {
                if (!recipes[i].used)
                {                    
                    recipes[i].used = true;
                    currentCnt++;
                    if (recipes[i].effect != null)
                    {
                        recipes[i].effect.SetActive(true);
                    }

                    if (currentCnt == maxCount)
                    {
                        change();
                    }

                    return true;
                }
            }
        }

        return false;
    }
}
