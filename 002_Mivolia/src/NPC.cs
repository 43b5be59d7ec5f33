using UnityEngine;

/// <summary>
/// On use, plays events[eventIndex]. When one of the listed items is used, it plays that item's own
/// event instead.
/// </summary>
public class NPC : MonoBehaviour
{
	
	public string prompt;                          // Dialog used when checking "use" button.
	public int eventIndex;                         // Index of event we wish to trigger.
	
	public StepManager[] events;                   // List of StepManagers, or events, for this NPC.
	
	public Item[] items;                           // List of Items we wish to gain specific responses from.
	public StepManager[] itemEvents;               // List of StepManagers, or events, from above items.
	public bool[] takeItem;                        // Do we want to take the item we used to invoke this response?
	
	public bool canInteract = true;                // Does this NPC always respond when interacting with it?
	
	private void Start()
	{
		
		// Error check item arrays.
		if(items.Length != itemEvents.Length || items.Length != takeItem.Length){
			// items, itemEvents and takeItem are read by the same index; a length mismatch is only
			// logged.
			Debug.LogError("In NPC " + name + ", make sure arrays items, itemEvents, and takeItem are of equal length!");
		}
		
		// Clamp event index between 0 and events array length, the last element.
		eventIndex = Mathf.Clamp(eventIndex, 0, events.Length-1);

	}

	private void Update()
	{
		

	}
	
	// Set our event index, using Index I, which is clamped between 0 and events Array length.
	public void SetEventIndex(int i)
	{
		
		eventIndex = Mathf.Clamp(i, 0, events.Length-1);

	}
	
	// Invokes event at eventIndex in events array array.
	public void PlayEvent()
	{
		
		// Error check the events Array element at index, call it, or scream at the console.
		if(events.Length > 0 && events[eventIndex])
			events[eventIndex].Play();
		else
			Debug.LogError("Cannot play event for NPC " + name + " because events array is not configured correctly!");
		
	}
	
	// Using the passed in Item, will call an event, possibly requested by the item.
	public void PlayItemEvent(Item item)
	{
		for(int i = 0; i < items.Length; i++){
			
			// This if statement is true when we've found an Item we're looking for in the items array.
			if(items[i] == item){
				// The item is taken before its event plays.
				if(takeItem[i])
					item.Take();
				itemEvents[i].Play();
				// Only the first matching entry reacts.
				return;
			}
			
		}
		
		// We haven't found an item that we want to react it; we'll go to our regular event instead.
		PlayEvent();
	}

}
