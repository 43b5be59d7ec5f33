/*
 * Each frame, casts a short ray (interactionRange) from this transform that skips the Player and
 * Ignore Raycast layers, and shows the main prompt for what it hits: an NPC that can interact, the
 * held item's destination, or an item to pick up. The interaction key or its alternate then
 * triggers the NPC's event (passing the held item if any), places the held item, or picks up the
 * hit item into hand. While an item is held and the player moves, the item sways on a sine path
 * under hand. Start needs a Player with a CharacterController and a GUIPrompt tagged MainPrompt.
 */
using UnityEngine;

public class InteractionCamera : MonoBehaviour {

	private Player player;
	private CharacterController controller;
	
	public bool active = true;
	public GUIPrompt mainPrompt;
	public float interactionRange = 0.8f;
	public KeyCode interactionKey = KeyCode.Mouse0;
	public KeyCode alternateInteractionKey = KeyCode.E;
	
	public Transform hand;
	public Item curItem;
	/// <summary>
	/// Local offset and rotation the held item eases toward; both reset to zero and identity when
	/// it is not moving or nothing is held.
	/// </summary>
	private Vector3 tarItemPos;
	private Quaternion tarItemRot;
	/// <summary>
	/// Sway phase in radians: it advances 5 per second and wraps at 2π.
	/// </summary>
	private float sinValue;

	// Use this for initialization
	void Start ()
	{
		if(!player)
		{
			player = (Player)FindObjectOfType(typeof(Player));
		}
		if(!controller)
		{
			controller = player.GetComponent<CharacterController>();
		}
		if(!mainPrompt)
		{
			mainPrompt = GameObject.FindGameObjectWithTag("MainPrompt").GetComponent<GUIPrompt>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(curItem)
		{
			// A squared speed above 0.1 is a speed of about 0.316 or more.
			if(controller && controller.velocity.sqrMagnitude > 0.1f)
			{
				sinValue += 5.0f*Time.deltaTime;
				if(sinValue > Mathf.PI*2.0f)
				{
					sinValue -= Mathf.PI*2.0f;
				}
				float sinDist = Mathf.Sin(sinValue);
				//convert values -1, 1 back to 0, 1.
				sinDist = (sinDist + 1.0f)/2.0f;
				tarItemPos = Vector3.zero;
				tarItemPos += Vector3.right * Mathf.Lerp(-curItem.motionPos.x, curItem.motionPos.x, sinDist);
				tarItemPos += Vector3.up * Mathf.Lerp(-curItem.motionPos.y, curItem.motionPos.y, sinDist);
				tarItemPos += Vector3.forward * Mathf.Lerp(-curItem.motionPos.z, curItem.motionPos.z, sinDist);
				
				tarItemRot = Quaternion.identity;
				tarItemRot.eulerAngles += new Vector3(Mathf.Lerp(-curItem.motionRot.x, curItem.motionRot.x, sinDist),
												 Mathf.Lerp(-curItem.motionRot.y, curItem.motionRot.y, sinDist),
												 Mathf.Lerp(-curItem.motionRot.z, curItem.motionRot.z, sinDist));
			}
			else
			{
				sinValue = 0f;
				tarItemPos = Vector3.zero;
				tarItemRot = Quaternion.identity;
			}
			// Lerping by deltaTime closes only part of the gap each frame, so the item trails its
			// target smoothly rather than snapping.
			curItem.transform.localPosition = Vector3.Lerp(curItem.transform.localPosition, tarItemPos, Time.deltaTime);
			curItem.transform.localRotation = Quaternion.Lerp(curItem.transform.localRotation, tarItemRot, Time.deltaTime);
		}
		else
		{
			sinValue = 0f;
			tarItemPos = Vector3.zero;
			tarItemRot = Quaternion.identity;
		}
		
		// When inactive, the prompt is hidden and no interaction happens, but the held-item sway
		// above still runs.
		if(!active)
		{
			mainPrompt.isDisplaying = false;
			return;
		}
		
		// The inverted mask hits every layer except Player and Ignore Raycast. Item.PickUp moves a
		// held item to Ignore Raycast, so the item does not block this ray.
		int playerMask = 1 << LayerMask.NameToLayer("Player");
		int ignoreRaycastMask = 1 << LayerMask.NameToLayer("Ignore Raycast");
		int tempLayerMask = playerMask | ignoreRaycastMask;
		tempLayerMask = ~tempLayerMask;
		
		RaycastHit hit;
		if(Physics.Raycast(transform.position, transform.forward, out hit, interactionRange, tempLayerMask))
		{
			NPC npc = hit.collider.GetComponent<NPC>();
			
			// An interactable NPC takes priority over placing or picking up items.
			if(npc && npc.canInteract)
			{
				mainPrompt.labels[0].gameObject.SetActive(true);
				mainPrompt.labels[0].text = npc.prompt;
				mainPrompt.isDisplaying = true;
				
				if((Input.GetKeyDown(interactionKey) || Input.GetKeyDown(alternateInteractionKey)))
				{
					if(curItem)
					{
						npc.PlayItemEvent(curItem);
					}
					else
					{
						npc.PlayEvent();
					}
				}
			}
			else if(curItem)
			{
				ItemDestination itemDest = hit.collider.GetComponent<ItemDestination>();
				// Only the held item's own destination shows a prompt; any other hit hides it.
				if(itemDest && itemDest == curItem.itemDestination)
				{
					mainPrompt.labels[0].gameObject.SetActive(true);
					mainPrompt.labels[0].text = "Place "+curItem.itemName;
					mainPrompt.isDisplaying = true;
					
					// curItem is cleared only if PutDown accepts the destination.
					if((Input.GetKeyDown(interactionKey) || Input.GetKeyDown(alternateInteractionKey))
						&& curItem.PutDown(itemDest))
					{
						curItem = null;
						mainPrompt.isDisplaying = false;
					}
				}
				else
				{
					mainPrompt.isDisplaying = false;
				}
			}
			else
			{
				Item item = hit.collider.GetComponent<Item>();
				
				// This branch runs only with empty hands, so one item is held at a time.
				if(item && item.canPickUp)
				{
					mainPrompt.labels[0].gameObject.SetActive(true);
					mainPrompt.labels[0].text = item.itemName;
					mainPrompt.isDisplaying = true;
					
					if((Input.GetKeyDown(interactionKey) || Input.GetKeyDown(alternateInteractionKey))
						&& item.PickUp(hand))
					{
						curItem = item;
						mainPrompt.isDisplaying = false;
					}
				}
				else
				{
					mainPrompt.isDisplaying = false;
				}
			}
		}
		else
		{
			mainPrompt.isDisplaying = false;
		}
	}
}
