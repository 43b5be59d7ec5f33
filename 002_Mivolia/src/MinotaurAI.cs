/*
 * Drives a NavMeshAgent pursuer through three states, and Update runs the current one each frame.
 * Wait does nothing, Chase follows the player and speeds up, and Guard walks back to a guard point
 * and turns to face the way it does. Other scripts move it between states through startChase,
 * Stop, moveToPartTwo and reset. Getting within catchDistance with a clear line to the player
 * stops it and plays catchEvent. Guard never returns to Chase on its own; only startChase does
 * that.
 */
using UnityEngine;

public class MinotaurAI : MonoBehaviour
{
	public enum MinotaurState
	{
		Wait = 0,
		Chase = 1,
		Guard = 2
	}

	public MinotaurState startState;
	private MinotaurState currentState;
	public Transform guardPoint;
	public bool useGuardPoint;
	public Transform player;
	private Animator animator;
	public NavMeshAgent navMeshAgent;
	public StepManager catchEvent;
	public float maxPlayerDistance = 8.0f;
	public float catchDistance = 1.0f;
	public float walkSpeed = 2.0f;
	public float angleToBreakAcceleration = 20.0f;
	public float startChaseSpeed = 2.0f;
	public float maxChaseSpeed = 8.0f;
	public float accelerationModifier = 1.25f;
	private float currentSpeed;
	private Vector3 currentDestination;
	public Transform waitPointPartTwo;
	private Vector3 startPos;
	private Quaternion startRot;
	private float distanceToNewPath = 2.0f;
	private float yRot;
	
	private void Start()
	{
		currentState = startState;
		animator = GetComponentInChildren<Animator>();
		// The player is found by tag, which replaces any value set in the inspector.
		player = GameObject.FindWithTag("Player").transform;
		startPos = transform.position;
		startRot = transform.rotation;
	}

	private void Update()
	{
		switch(currentState)
		{
			case MinotaurState.Wait:
				updateWait();
				break;
			case MinotaurState.Chase:
				updateChase();
				break;
			case MinotaurState.Guard:
				updateGuard();
				break;
		}
	}

	private void updateWait()
	{
	}

	private void updateChase()
	{
		// is player within range?
		RaycastHit rHit;

		Debug.DrawRay(this.transform.position,
			this.player.position - this.transform.position,
			Color.green);

		// The ray has no length limit and only its direction matters. The catch counts only if the
		// first thing hit is tagged Player, so a wall between them blocks it.
		if (Vector3.Distance(transform.position, player.position) <= catchDistance
			&& Physics.Raycast(transform.position, (this.player.position - this.transform.position) * this.catchDistance, out rHit))
		{
			if (rHit.transform.tag == "Player")
			{
				switchToWait();
				catchEvent.Play();
				return;
			}
		}
		
		// A new path is requested when the player has moved more than distanceToNewPath (2) from
		// the last target, or when the agent is within 2 units of the end of its path.
		if(Vector3.Distance(currentDestination, player.position) > distanceToNewPath ||
			(this.navMeshAgent.hasPath && this.navMeshAgent.remainingDistance <= 2.0f))
		{
			navMeshAgent.SetDestination(player.position);
			currentDestination = player.position;
		}
		
		// The angle between facing and movement runs from 0 to 180 and gets its sign from the x
		// comparison. A turn sharper than angleToBreakAcceleration either way drops speed back to
		// startChaseSpeed.
		float angle = Vector3.Angle(navMeshAgent.velocity.normalized, this.transform.forward);

		if (navMeshAgent.velocity.normalized.x < this.transform.forward.x)
		{
			angle *= -1;
		}

		angle %= 360.0f;

		if (angle > angleToBreakAcceleration || angle < -this.angleToBreakAcceleration)
		{
			navMeshAgent.speed = this.startChaseSpeed;
		}

		currentSpeed = navMeshAgent.speed;

		// On straight runs speed rises by accelerationModifier per second up to the cap; with the
		// defaults it goes from 2 to 8 in (8 - 2) / 1.25 = 4.8 s.
		if (currentSpeed < maxChaseSpeed)
		{
			currentSpeed += Time.deltaTime * accelerationModifier;

			if (currentSpeed > maxChaseSpeed)
			{
				currentSpeed = maxChaseSpeed;
			}

			navMeshAgent.speed = currentSpeed;
		}
		
		// Range is measured from the guard point, not from the minotaur: once the player is more
		// than maxPlayerDistance (8) from it, the chase gives up.
		if(this.useGuardPoint && !this.isPlayerInRange())
		{
			this.switchToGuard();
		}
	}

	private void updateGuard()
	{
		if (Vector3.Distance(transform.position, guardPoint.position) < 1.0f)
		{
			if (animator) animator.SetFloat("MoveVector", 0.0f);

			// Lerp by deltaTime eases the yaw from the current heading toward the guard point's
			// facing, the short way round, once within 1 unit of it.
			yRot = Mathf.LerpAngle(transform.eulerAngles.y, guardPoint.rotation.eulerAngles.y, Time.deltaTime);
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, yRot, transform.eulerAngles.z);
		}
	}
	private void switchToWait()
	{
		// MoveVector is set to 0, 1 and 2 for waiting, guarding and chasing.
		if (animator) animator.SetFloat("MoveVector", 0.0f);
		currentState = MinotaurState.Wait;
		navMeshAgent.Stop();
	}

	private void switchToGuard()
	{
		if (animator) animator.SetFloat("MoveVector", 1.0f);
		currentState = MinotaurState.Guard;
		navMeshAgent.speed = this.walkSpeed;
		navMeshAgent.SetDestination(this.guardPoint.position);
	}

	private void switchToChase()
	{
		if (animator) animator.SetFloat("MoveVector", 2.0f);
		currentState = MinotaurState.Chase;
		this.navMeshAgent.speed = this.startChaseSpeed;
		currentSpeed = this.startChaseSpeed;
		
		// A catch or Stop left the agent stopped; a new destination alone does not move it.
		navMeshAgent.Resume();
		navMeshAgent.SetDestination(player.position);
		currentDestination = player.position;
	}

	private bool isPlayerInRange()
	{
		return Vector3.Distance(this.player.position, this.guardPoint.position) <= this.maxPlayerDistance;
	}

	public void startChase()
	{
		this.switchToChase();
	}

	public void moveToPartTwo()
	{
		this.switchToWait();
		// The agent is off while the transform is set directly, then switched back on at the new
		// spot.
		this.navMeshAgent.enabled = false;
		this.transform.position = waitPointPartTwo.position;
		this.transform.rotation = waitPointPartTwo.rotation;
		this.navMeshAgent.enabled = true;
	}

	/// <summary>
	/// Only position and rotation are restored, with the agent disabled as in moveToPartTwo; the
	/// state is left as it is.
	/// </summary>
	public void reset()
	{
		this.navMeshAgent.enabled = false;
		transform.position = startPos;
		transform.rotation = startRot;
		this.navMeshAgent.enabled = true;
	}

	public void Stop()
	{
		this.navMeshAgent.Stop();
		this.switchToWait();
	}
}
