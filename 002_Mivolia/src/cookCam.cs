/*
 * Shows a hover label for whatever the cooking camera's mouse ray hits, and hides the prompt when
 * nothing it knows is under the mouse. Start fills in missing references: the prompt by the
 * MainPrompt tag, the camera from this object, and the first cookingMama found. The checks run in
 * a fixed order and the first match wins: parchment, knife, platter, pot, then ingredient.
 */
using UnityEngine;

public class cookCam : MonoBehaviour
{
	public GUIPrompt itemPrompt;
	private Camera cam;
	private cookingMama mama;
	
	// Use this for initialization
	void Start ()
	{
		if(!itemPrompt) itemPrompt = GameObject.FindGameObjectWithTag("MainPrompt").GetComponent<GUIPrompt>();
		if(!cam) cam = this.GetComponent<Camera>();
		if(!mama) mama = (cookingMama)FindObjectOfType(typeof(cookingMama));
	}
	
	// Update is called once per frame
	void Update ()
	{
        RaycastHit rh;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray,out rh))
        {

            // While the recipe is zoomed the parchment gets no hint and falls through to the
            // component checks.
            if (rh.collider.tag == "parchment" && !mama.zoomedIntoRecipe)
            {
                itemPrompt.labels[0].text = "Recipe" + "\n" + "(Click to zoom)";
                itemPrompt.isDisplaying = true;
                return;
            }

            if (rh.collider.tag == "knife")
            {
                itemPrompt.labels[0].text = "Knife";
                itemPrompt.isDisplaying = true;
                return;
            }

            meltingPlatter mPlatter = rh.collider.GetComponent<meltingPlatter>();

            if (mPlatter)
            {
                itemPrompt.labels[0].text = mPlatter.labelName;
                itemPrompt.isDisplaying = true;
                return;
            }


			meltingPot mPot = rh.collider.GetComponent<meltingPot>();
			
			if(mPot)
			{	
			    itemPrompt.labels[0].text = mPot.labelName;
			    itemPrompt.isDisplaying = true;
				return;
			}
            CookingIngredient item = rh.collider.GetComponent<CookingIngredient>();

            if (item)
            {
                itemPrompt.labels[0].text = item.labelName;
                itemPrompt.isDisplaying = true;
                return;
            }

		}
		// Reached on a miss or an unlabelled hit, so no label stays on from an earlier frame.
		itemPrompt.isDisplaying = false;
		
	}
}
