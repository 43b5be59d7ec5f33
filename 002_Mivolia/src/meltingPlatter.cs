/*
 * A container that becomes a new ingredient once every child has arrived. Start counts the
 * children, claims matching free markers the way an ingredient does, and gives a default label.
 * Each ObjectPlaced from an arriving child lowers the count.
 */
using UnityEngine;

public class meltingPlatter : MonoBehaviour
{
	public Transform cookItem;
	private int maxCount;
	private int currentCnt;
	public CookingMarker marker;
	public string name = string.Empty;
	public string labelName = string.Empty;
	public string resultantName = string.Empty;
	public string resultantLabelName = string.Empty;

	void Start()
	{
		this.gameObject.tag = "meltingplatter";
		maxCount = transform.childCount;
		if(labelName == string.Empty) labelName = "I NEED A NAME!";
		
		if(marker == null)
		{
			
			GameObject[] places = GameObject.FindGameObjectsWithTag("place");
			
			foreach (GameObject pla in places)
			{
				CookingMarker cm = pla.GetComponent<CookingMarker>();
				if(!cm) continue;
				if (cm.referent == null && cm.name == name)
				{
					
					marker = cm;
					marker.referent = transform;
				}
			}
		}
	}

	void Update()
	{
		
	}
	
	void ObjectPlaced()
	{
		maxCount--;

        // At zero the platter becomes a cookitem the camera can take. Init and resetMarkers run
        // before name is set, so markers are matched under the object's own name. Destroy(this)
        // removes only this component, so the camera then shows the ingredient's label.
        if(maxCount <= 0)
		{
			this.collider.enabled = true;
			CookingIngredient c = this.gameObject.AddComponent<CookingIngredient>();
			this.gameObject.tag = "cookitem";
			c.Init ();
			c.resetMarkers ();
			c.name = resultantName;
			if(resultantLabelName == string.Empty) resultantLabelName = resultantName;
			c.labelName = resultantLabelName;
			Destroy (this);
		}
	}
}
