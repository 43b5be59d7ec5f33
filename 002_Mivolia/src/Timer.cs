using System;
using UnityEngine;




/// <summary>
/// currentTime is not capped by Update or Adjust, so it can run past totalTime. Refresh carries
/// that excess into the next cycle.
/// </summary>
[System.Serializable]
public class Timer
{
	
	float currentTime;

	// the total amount of time being the timer to run
	[SerializeField] float totalTime;
	
	[SerializeField] float minTotalTime;
	[SerializeField] float maxTotalTime;
	
	
	public bool usingUnscaledTime;
	
	public event Action TimerFinished;
	
	
	
	public float CurrentTime { get { return currentTime; } }
	

	public float TotalTime { get { return totalTime; } }
		
	
	public float ElapsedTime {
		get {
			return currentTime;
		}
		set {
			if( value >= totalTime ) {
				// The event fires before the clamp, so handlers still see the old currentTime. If
				// the timer was already finished, the event does not fire again.
				if( !IsFinished ) OnTimerFinished();
				
				currentTime = totalTime;
			}
			else if( value < 0 ) {
				currentTime = 0;
			}
			else {
				currentTime = value;
			}
		}
	}

	
	public float RemainingTime {
		get {
			return totalTime - currentTime;
		}
		set {
			// A remaining time longer than the total restarts the timer from zero.
			if( value > totalTime ) {
				currentTime = 0;
			}
			else if( value <= 0 ) {
				if( !IsFinished ) OnTimerFinished();

				currentTime = totalTime;
			}
			else {
				currentTime = totalTime - value;
			}
		}
	}
	
	
	public float Value { 
		get {
			float value = currentTime / totalTime;
			// The clamp is needed because currentTime may exceed totalTime after Update.
			return Mathf.Clamp( value, 0, 1 );
		}
		set {
			// This setter never fires TimerFinished, even when it is set to 1.
			currentTime = Mathf.Clamp( value, 0, 1 ) * totalTime;
		}
	}
	
	
	
	public bool IsFinished { 
		get {
			return currentTime >= totalTime;
		}
		set {
			if( value ) {
				// if setting finished to true and the timer isnt finished already, finish it
				if( currentTime < totalTime ) {
					currentTime = totalTime;
					OnTimerFinished();
				}
			}
			else {
				// if setting finished false and the timer was finished to begin with, restart it
				if( currentTime >= totalTime ) {
					currentTime = 0;
				}
			}
		}
	}


	private void OnTimerFinished() {
		if( TimerFinished != null ) TimerFinished();
	}
	
	
	
	// Constructor
	public Timer() {
		// totalTime 0 makes IsFinished true at once, because 0 >= 0.
		Initialize( 0 );
	}
	
	public Timer( float time ){
		Initialize( time );
	}
	
	public Timer( float minTime, float maxTime ){
		Initialize( minTime, maxTime );
	}
	
	// shared initializer function
	void Initialize( float time ){
		Initialize( time, time );
	}

	// true constructor
	void Initialize( float minTime, float maxTime ){
		// A minimum above the maximum collapses to it, so (5, 3) becomes a fixed 3.
		if( minTime > maxTime ) minTime = maxTime;
		
		currentTime = 0;
		// Construction uses the midpoint and not a random length. For example, (2, 6) gives 4, and
		// only Reset picks at random.
		totalTime = (minTime + maxTime) * 0.5f;
		
		minTotalTime = minTime;
		maxTotalTime = maxTime;
	}
	
	
	
	// returns true when finished
	public bool Update() {
		// Unscaled time keeps counting while Time.timeScale is 0.
		if( usingUnscaledTime) return Update( Time.unscaledDeltaTime );
		return Update( Time.deltaTime );
	}

	// returns true when finished; the event fires only when the timer finishes during this call
	public bool Update( float time ){
		// compare now with then
		bool wasFinished = IsFinished;
		currentTime += time;
		bool isFinished = IsFinished;

		// fire event
		if (!wasFinished && isFinished) {
			OnTimerFinished();
		}

		return isFinished;
	}

	// call after calling Update to adjust the timer with the game space
	// this allows you to change the behaviour at the time of checking it
	public void Adjust( float timeAdjustment ) {
		// compare now with then
		bool wasFinished = IsFinished;
		currentTime += timeAdjustment;

		if (!wasFinished && IsFinished) {
			OnTimerFinished();
		}
	}

	// this one will pick a random new delay
	public void Reset() {
		currentTime = 0;
		totalTime = UnityEngine.Random.Range( minTotalTime, maxTotalTime );
	}

	// reset the delay to a designated time
	public void Reset( float time ) {
		totalTime = time;
		minTotalTime = time;
		maxTotalTime = time;
		currentTime = 0;
	}

	// reset the delay to a designated time range
	public void Reset( float minTime, float maxTime ){
		if( minTime > maxTime ) minTime = maxTime;
		
		totalTime = UnityEngine.Random.Range( minTime, maxTime );
		minTotalTime = minTime;
		maxTotalTime = maxTime;
		currentTime = 0;
	}
	
	
	
	
	// this sets a new random time
	public void Refresh() {
		currentTime -= totalTime;
		// update our next time
		totalTime = UnityEngine.Random.Range( minTotalTime, maxTotalTime );

		// cap it at zero
		if( currentTime < 0 ) currentTime = 0;
	}
	
	// this carries over any excess time
	public void Refresh( float time ) {
		// update our next time
		currentTime -= totalTime;
		
		// cap it at zero
		if( currentTime < 0 ) currentTime = 0;
		
		// Any excess carries over to the new length. For example, currentTime 5.5 after a run of 5
		// leaves 0.5.
		totalTime = time;
		minTotalTime = time;
		maxTotalTime = time;
	}
	
	// this one will pick a random new delay
	public void Refresh( float minTime, float maxTime ) {
		if( minTime > maxTime ) minTime = maxTime;
		
		// update our next time
		currentTime -= totalTime;
		
		// cap it at zero
		if( currentTime < 0 ) currentTime = 0;
		
		totalTime = UnityEngine.Random.Range( minTime, maxTime );
		minTotalTime = minTime;
		maxTotalTime = maxTime;
	}
	
	
}
