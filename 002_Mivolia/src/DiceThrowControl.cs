/*
 * Runs a looping dice-throw cycle on an Animator. It waits, raises the "Throw" bool, and once the
 * layer-0 state reaches the recover state it spawns two dice at the wrist, pushes them, and goes
 * back to waiting. The three bool flags decide which update runs each frame, and each switch
 * method sets exactly one of them. Because waitTimer starts at zero, the first throw begins on the
 * first Update. Each new throw destroys the previous pair, so at most two spawned dice exist at
 * once.
 */
using UnityEngine;

public class DiceThrowControl : MonoBehaviour
{
	public string throwAnimationName = "DiceThrow";
	public string recoverAnimationName = "DiceRecover";
	public float throwForce = 0.2f;
	public float waitTime = 3.0f;
	public Transform wrist;
	public GameObject die;
	
	/// <summary>
	/// Counts down in seconds while waiting; every switch method reloads it with waitTime.
	/// </summary>
	private float waitTimer;
	private bool waiting = true;
	private Animator anim;
	private bool throwing;
	private bool recovering;
	private GameObject die1; 
	private GameObject die2;
	private int recoverStateHash;
	
	void Start ()
	{
		anim = GetComponent<Animator>();
		// The dice are released once the Animator has moved on into the recover state; nameHash is
		// the full path on layer 0.
		recoverStateHash = Animator.StringToHash("Base Layer." + recoverAnimationName);
	}
	
	void Update () 
	{
		if(waiting)
		{
			updateWaiting();
		}
		else if(throwing)
		{
			updateThrowing();
		}
		else if(recovering)
		{
			updateRecovering();
		}
	}
	
	void updateWaiting()
	{
		if(waitTimer <= 0)
		{
			switchToThrowing();
		}
		else
		{
			waitTimer -= Time.deltaTime;
		}
	}
	
	void updateThrowing()
	{
		if(anim.GetCurrentAnimatorStateInfo(0).nameHash == recoverStateHash)
		{
			die1 = Instantiate(die, wrist.position, wrist.rotation) as GameObject;
			// Cross(up, right) is the die's negative local z axis, taken from the wrist rotation.
			// The first die gets 60% of throwForce: with the default of 0.2 that is 0.12, against
			// the full 0.2 for the second die.
			die1.GetComponent<Rigidbody>().AddForce(Vector3.Cross(die1.transform.up, die1.transform.right)*throwForce*0.6f);
			
			die2 = Instantiate(die, wrist.position, wrist.rotation) as GameObject;
			die2.GetComponent<Rigidbody>().AddForce(Vector3.Cross(die2.transform.up, die2.transform.right)*throwForce);		
			switchToRecovering();	
		}
	}
	
	/// <summary>
	/// Recovering lasts a single frame, because it returns straight to waiting, which restarts the
	/// wait timer.
	/// </summary>
	void updateRecovering()
	{
		switchToWaiting();
	}
	
	void switchToThrowing()
	{
		waitTimer = waitTime;
		anim.SetBool("Throw", true);
		Destroy(die1);
		Destroy(die2);
		waiting = false;
		throwing = true;
		recovering = false;
	}
	
	void switchToRecovering()
	{
		waitTimer = waitTime;
		anim.SetBool("Throw", false);
		waiting = false;
		throwing = false;
		recovering = true;
	}
	
	void switchToWaiting()
	{
		waitTimer = waitTime;
		anim.SetBool("Throw", false);
		waiting = true;
		throwing = false;
		recovering = false;
	}
}
