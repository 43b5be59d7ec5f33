using UnityEngine;

/// <summary>
/// Enemy that waits, chases the player, or returns to guard a point.
/// </summary>
public class HermaphroditeAI : MonoBehaviour
{
	public enum HermaphroState
	{
		Wait,
		Chase,
		Guard
	}
	
	public HermaphroState startState;
	private HermaphroState currentState;
	public Transform guardPoint;
	public bool useGuardPoint;
	public Transform player;
	private Animator animator;
	private NavMeshAgent navMeshAgent;
	private Vector3 currentDestination;
	public float maxPlayerDistance = 8;
	public float walkSpeed = 2f;
	public float chaseSpeed = 4f;
	public Transform waitPointPartTwo;
	private Vector3 startPos;
	private Quaternion startRot;
	private float distanceToNewPath = 1;
	public float catchRange = 0.75f;
	private float yRot;
	public StepManager catchEvent;
	
    // Use this for initialization
    void Start ()
    {
		currentState = startState;
		animator = GetComponentInChildren<Animator>();
		navMeshAgent = GetComponent<NavMeshAgent>();
		startPos = transform.position;
		startRot = transform.rotation;
    }
		
	// Update is called once per frame
	void Update ()
	{
		switch(currentState)
		{
		case HermaphroState.Wait:
			updateWait();
			break;
		case HermaphroState.Chase:
			updateChase();
			break;
		case HermaphroState.Guard:
			updateGuard();
			break;
		}
	}
	
	void updateWait()
	{
	}
	
	void updateChase()
	{
		// Debug stuff to see ray cast stuff..
		Debug.DrawRay(transform.position + Vector3.up, player.position - Vector3.up - transform.position, Color.green);
		
		// Determines weither it should try to "catch" the player or not
		RaycastHit hit;
		// A catch needs the player within catchRange and a clear ray hitting the player.
		if(Vector3.Distance(transform.position, player.position) <= catchRange && Physics.Raycast(transform.position + Vector3.up, player.position - Vector3.up - transform.position, out hit) && hit.transform.tag == "Player")
		{
			// On a catch the enemy stops, and catchEvent plays once.
			switchToWait ();
			catchEvent.Play();
			return;
		}
		else if(Vector3.Distance(currentDestination, player.position) > distanceToNewPath || (navMeshAgent.hasPath && navMeshAgent.remainingDistance <= 2f))
		{
			navMeshAgent.SetDestination(player.position);
			currentDestination = player.position;
		}
		
		// With a guard point, the enemy gives up once the player is more than maxPlayerDistance
		// from it.
		if(useGuardPoint && !isPlayerInRange())
		{
			switchToGuard();
		}
	}
	
	void updateGuard()
	{
		if(Vector3.Distance(transform.position, guardPoint.position) < 1f)
		{
			if(animator)
			{
				animator.SetFloat("MoveVector", 0f);
			}
			// Once near the guard point, the enemy eases its facing from its current heading toward
			// the point's rotation, the short way round.
			yRot = Mathf.LerpAngle(transform.eulerAngles.y, guardPoint.rotation.eulerAngles.y, Time.deltaTime);
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, yRot, transform.eulerAngles.z);
		}
	}
	
	void switchToWait()
	{
		if(animator)
		{
			animator.SetFloat("MoveVector", 0f);
		}
		currentState = HermaphroState.Wait;
		navMeshAgent.Stop();
	}
	
	void switchToGuard()
	{
		if(animator)
		{
			animator.SetFloat("MoveVector", 1f);
		}
		currentState = HermaphroState.Guard;
		navMeshAgent.speed = walkSpeed;
		navMeshAgent.SetDestination(guardPoint.position);
	}
	
	void switchToChase()
	{
		if(animator)
		{
			animator.SetFloat("MoveVector", 2f);
		}
		currentState = HermaphroState.Chase;
		navMeshAgent.speed = chaseSpeed;
		// A catch left the agent stopped; a new destination alone does not move it.
		navMeshAgent.Resume();
		navMeshAgent.SetDestination(player.position);
		currentDestination = player.position;
	}
	
	bool isPlayerInRange()
	{
		return (Vector3.Distance(player.position, guardPoint.position) <= maxPlayerDistance);
	}
	
	public void startChase()
	{
		switchToChase();
	}
	
	public void moveToPartTwo()
	{
		switchToWait();
		// The agent is disabled during the teleport so it does not hold the old position.
		navMeshAgent.enabled = false;
		transform.position = waitPointPartTwo.position;
		
		transform.rotation = waitPointPartTwo.rotation;
		
		navMeshAgent.enabled = true;
	}
	
	/// <summary>
	/// Only position and rotation are restored, with the agent disabled as in moveToPartTwo; the
	/// state is unchanged.
	/// </summary>
	public void reset()
	{
		navMeshAgent.enabled = false;
		transform.position = startPos;
		transform.rotation = startRot;
		navMeshAgent.enabled = true;
	}
}
