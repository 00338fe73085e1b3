/*
 * Controls a curling stone from aim to rest. While the player holds a click or touch before the
 * stone leaves the starting area, the stone follows the cursor inside the throwing area and its
 * per-frame cursor movement is averaged. On release, the stone is launched along that average.
 * After it has left the starting area, holding Click steers it toward the cursor, with a force
 * that grows with how much the cursor has wiggled during the last swipeInputValidTime seconds. The
 * game loop reads thrown, leftStartingArea and stopped to sequence turns.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoneBehaviour : GenericGameBehaviour {
	
	private Transform throwingArea = null;
	



	public bool stopped = false;
	public bool moving = false;
	
	public bool thrown = false;
	private bool throwing = false;
	public bool leftStartingArea = false;
	
	public float effectiveInputTime = 0.5f;
	/// <summary>
	/// Maps the averaged drag length to launch speed.
	/// </summary>
	public AnimationCurve velocityMultiplier = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	
	/// <summary>
	/// Compared with the squared speed, so 0.01 means below 0.1 units per second.
	/// </summary>
	public float stoppedThreshold = 0.01f;
	
	public float swipeInputValidTime = 2.0f;
	
	public float minSwipeDistance = 10.0f;
	public float maxSwipeDistance = 80.0f;
	
	public float swipeForceScalar = 1.0f;
	
	public float maxVelocity = 200.0f;
	
	private class TimedVector {
		public Vector3 vector;
		public float timeStamp;

		public TimedVector (Vector3 vector, float timeStamp) {
			this.vector = vector;
			this.timeStamp = timeStamp;
		}
	}
	
	/// <summary>
	/// Stone-to-cursor vectors sampled while steering, each stamped with the time from Update.
	/// </summary>
	private List<TimedVector> swipeDirections;
	
	private float currentTime;
	
	private Vector3 cursorPosition;
	
	private bool snapToCursor = false;
	

	
	private Vector3 previousSwipeDirection = new Vector3(0,0,0);
	
	
	
	private VectorAverager vectorAverager;
	
	public override void Start() {
		base.Start();
		swipeDirections = new List<TimedVector>();
		
			currentTime = Time.time;

		
		
		vectorAverager = new VectorAverager(0.2f, true);
		
		cursorPosition = transform.position;
		
		throwingArea = GameObject.FindGameObjectWithTag("Area").transform;
	}
	
	public override void Update() {
		base.Update();
		vectorAverager.Update();
		
		// Also read by FixedUpdate to age the swipe samples.
		currentTime = Time.time;
		
		bool receivedInput = false;
		if (MathHelper.Between(touchId, 0, Input.touchCount))
		{
			var testTouch = Input.touches[touchId];
			if (testTouch.phase == TouchPhase.Began || testTouch.phase == TouchPhase.Moved)
			{
				cursorPosition = lastTouchPosition;
			}
			
			if (testTouch.phase == TouchPhase.Moved) {
				lastTouchPosition = Camera.main.ScreenToWorldPoint(new Vector3(testTouch.position.x, testTouch.position.y, 10));
				cursorPosition = lastTouchPosition;
			}
			
			if (testTouch.phase == TouchPhase.Ended) {
				receivedInput = true;
			}
		}
		else if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			cursorPosition = cursor.GetWorldPosition();
		}
		
		// A fixed height means cursor movement only changes x and z.
		cursorPosition.y = 1.5f;
		
		if (receivedInput || Input.GetButtonUp("Click")) {
			if (throwing && !thrown) {
					snapToCursor = false;
					var direction = vectorAverager.GetAverage();
					float multiplier = velocityMultiplier.Evaluate(direction.magnitude);
					
					// Launch direction comes from the averaged drag and launch speed from the
					// curve.
					rigidbody.velocity = direction.normalized * (multiplier);
					thrown = true;
					stopped = false;	
			}

		}
		
		
		if (snapToCursor) {
			// Clamped into the Area-tagged zone so the stone cannot be dragged out while aiming.
			transform.position = MathHelper.ClampInArea(cursorPosition, throwingArea);
			
			// previousPosition holds the cursor from the last LateUpdate, so this is one frame's
			// cursor movement; steps of 0.1 or shorter are ignored.
			Vector3 increment = cursorPosition - previousPosition;
			
			if (increment.sqrMagnitude > 0.01f) {
				vectorAverager.AddVector(increment);
			}
			
			Debug.DrawRay(transform.position, vectorAverager.GetAverage() * 10);
		}
		
		// stopped is set only after a throw, so a resting stone that is still waiting to be thrown
		// never ends the turn.
		if (rigidbody.velocity.sqrMagnitude < stoppedThreshold) {
			if (thrown) {
				stopped = true;
			}

			moving = false;
		}
		else {
			moving = true;
		}
	}
	
	Vector3 previousPosition;
	
	public override void LateUpdate() {
		base.LateUpdate();
		// Recorded after Update so the next frame's increment measures movement since this frame.
		previousPosition = cursorPosition;
	}
	
	public void FixedUpdate() {
		
		//cap velocity
		Vector3 velocity = rigidbody.velocity;
		float vel = velocity.magnitude;
		// Example: a speed of 250 with maxVelocity 200 is scaled back to 200 in the same
		// direction.
		if (vel > maxVelocity) {
			velocity.Normalize();
			velocity = velocity * maxVelocity;
			rigidbody.velocity = velocity;
		}
		
		if (leftStartingArea && moving) {
			//deal with averaging the cursor position and movement
			swipeDirections.RemoveAll(InvalidSwipeData);
			
			if (thrown && Input.GetButton("Click")) {
					var swipe = (cursorPosition - transform.position);
					swipeDirections.Add(new TimedVector(swipe, currentTime));
			}
			
			var sum = new Vector3(0,0,0);
			float distance = 0;
			
			foreach (var swipe in swipeDirections) {
				sum += swipe.vector;
				
				// previousSwipeDirection persists between physics steps, so the first sample is
				// compared with the last one from the previous step; changes of 0.1 or less are
				// not counted.
				if (previousSwipeDirection != new Vector3(0,0,0)) {
					var testDistance = (swipe.vector - previousSwipeDirection).magnitude;
					
					if (testDistance > 0.1f) {
					distance += testDistance;
					}
				}
				
				previousSwipeDirection = swipe.vector;
			}
			
			// Only the direction of the summed samples is kept. With no samples the sum stays zero
			// and no force is added.
			sum.Normalize();
			
			float forceScalar = MathHelper.Remap(minSwipeDistance, maxSwipeDistance, distance);
			
			// Steering only adds force along the current travel: a target direction 90 degrees or
			// more away from the velocity gives 0, and straight ahead gives 1.
			float maximumMovement = Mathf.Clamp01(Vector3.Dot(rigidbody.velocity.normalized, sum));
			
			//draw goal velocity
			Debug.DrawLine(transform.position, transform.position + sum * maximumMovement * swipeForceScalar * forceScalar * 2, new Color(1,0,0,0.5f));
			
			//draw current velocity
			Debug.DrawRay(transform.position, rigidbody.velocity.normalized * 2);
			
			rigidbody.AddForce(sum * maximumMovement * swipeForceScalar * forceScalar);
		}
		
		//fix for bug with higher framerate somehow placing the stone higher than intended
		if (transform.position.y > 1.7f) {
			var newPosition = transform.position;
			newPosition.y = 1.7f;
			transform.position = newPosition;
		}
	}
	
	public override void HandleClickPressed() {
		// Once the stone has left the starting area, this only sets throwing; since thrown is
		// already true, a later release does not relaunch it.
		throwing = true;
		if (!leftStartingArea) {
					snapToCursor = true;
					thrown = false;
		
		// Resets all cursor tracking to the stone so the first increment starts from zero.
		lastTouchPosition = cursorPosition = previousPosition = transform.position;
		}
	}
	
	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		if (other.gameObject.tag == "GameplayElement") {
			// Touching a GameplayElement-tagged trigger ends the aiming phase and enables
			// steering.
			leftStartingArea = true;
		}
	}
	
	private bool InvalidSwipeData (TimedVector timedVector) {
		// Example: at time 10 with the 2-second window, samples stamped 8 or earlier are invalid.
		if (timedVector.timeStamp > currentTime - swipeInputValidTime) {
			return false;
		}
		return true;
	}
}
