/*
 * Hides a TalkPopup's display while its collider is inside this trigger and restores it on exit;
 * after that first exit the trigger stops acting.
 */
using UnityEngine;

public class TalkPopupTrigger : MonoBehaviour
{
	private bool enable = true;
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	void OnTriggerEnter(Collider col)
	{
		TalkPopup talkPopupScript = (TalkPopup)col.GetComponent(typeof(TalkPopup));
		if (talkPopupScript && enable)
		{
			talkPopupScript.canDisplay = false;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		TalkPopup talkPopupScript = (TalkPopup)col.GetComponent(typeof(TalkPopup));
		if (talkPopupScript && enable)
		{
			talkPopupScript.canDisplay = true;
			// Once disarmed, later entries no longer set canDisplay to false.
			enable = false;
		}
	}
}
