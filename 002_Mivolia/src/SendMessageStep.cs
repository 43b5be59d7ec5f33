using UnityEngine;

public class SendMessageStep : Step 
{
	public GameObject messageTarget;
	public string message;
	public float messageValue;
	public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	// Steps
	public override void StartStep()
	{
		// Sent once, with a float argument. The default option means nothing needs to handle the
		// message.
		messageTarget.SendMessage(this.message, this.messageValue, this.options);
	}
	
	public override bool UpdateStep()
	{
		return true;
	}
	
	public override void FinishStep()
	{
		
	}
}
