/*
 * Carries a pickable object between the hand and its one ItemDestination. PickUp parents it to the
 * hand, disables its collider, moves it to the Ignore Raycast layer while saving the old layer,
 * shows the destination and plays pickUpStepManager. PutDown accepts only that same destination;
 * it restores the collider and layer, hides the destination and plays triggeredStepManager. It
 * also sets canPickUp from the destination. Take hides the destination and destroys the object.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	public bool canPickUp = true;
	public string itemName;
	public ItemDestination itemDestination;
	
	public Vector3 motionPos = new Vector3(.05f, .08f, 0);
	public Vector3 motionRot = new Vector3(0, 20, 0);
	
	public StepManager pickUpStepManager;
	public StepManager triggeredStepManager;
	
	public AudioClip pickUpClip;
	public AudioClip putDownClip;
	private AudioPlayer audioPlayer;
	private int previousLayer;
	
	// Use this for initialization
	void Start ()
	{
		if(!audioPlayer)
		{
			audioPlayer = (AudioPlayer)FindObjectOfType(typeof(AudioPlayer));
		}
		// An empty itemName falls back to the GameObject's name, which InteractionCamera shows in
		// its prompts.
		if(itemName == string.Empty)
		{
			itemName = name;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public bool PickUp(Transform hand)
	{
		if(canPickUp == false)
		{
			return false;
		}
		
		transform.parent = hand.transform;
		transform.position = hand.position;
		transform.rotation = hand.rotation;
		// Local scale is reset under the hand, so the object's size while held depends on the
		// hand's scale.
		transform.localScale = Vector3.one;
		if(collider)
		{
			collider.enabled = false;
		}
		if(audioPlayer && pickUpClip)
		{
			audioPlayer.PlayOneShot(pickUpClip);
		}
		// The old layer is saved so PutDown can restore it; PickUp again before PutDown would
		// overwrite it with Ignore Raycast.
		previousLayer = gameObject.layer;
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		if(itemDestination)
		{
			itemDestination.gameObject.SetActive(true);
		}
		if(pickUpStepManager)
		{
			pickUpStepManager.Play();
		}
		
		return true;
	}
	
	public bool PutDown(ItemDestination id)
	{
		if(itemDestination == id)
		{
			transform.parent = itemDestination.transform.parent;
			transform.position = itemDestination.transform.position;
			transform.rotation = itemDestination.transform.rotation;
			
			if(collider)
			{
				collider.enabled = true;
			}
			// The destination decides whether the placed item can be picked up again.
			if(id.canPickUpAfterPlacement == true)
			{
				canPickUp = true;
			}
			else
			{
				canPickUp = false;
			}
			if(audioPlayer && putDownClip)
			{
				audioPlayer.PlayOneShot(putDownClip);
			}
			gameObject.layer = previousLayer;
			itemDestination.gameObject.SetActive(false);
			if(triggeredStepManager)
			{
				triggeredStepManager.Play();
			}
			return true;
		}
		return false;
	}
	
	public void Take()
	{
		if(itemDestination)
		{
			itemDestination.gameObject.SetActive(false);
		}
		Destroy(gameObject);
	}
}
