using UnityEngine;
using System.Collections;

/// <summary>
/// Computer opponent that predicts where the ball crosses its plane, moves there, swings when the
/// ball is close, and serves when the ball rests on its side.
/// </summary>
public class TennisAiBehaviour : MonoBehaviour
{
	public Transform tennisBallTransform;
	private TennisBallBehaviour tennisBall;
	public Transform aiTargetTop;
	public Transform aiTargetBottom;
	public Transform aiPlanePosition;
	private float speed;

	public float reflectionAngleMin = 70.0f;
	public float reflectionAngleMax = 110.0f;
	public float speedMin = 7.0f;
	public float speedMax = 11.0f;
	public float randomRange = 0.1f;
	public float waitTimeMax = 0.5f;
	public float timeIdleBeforeServe = 1.0f;
	public float timeIdleAfterHit = 0.2f;
	public float distanceForSwing = 1.0f;
	public float timeToSwing = 0.3f;

	public AudioClip onHitSound;
	public float onHitVolume;
	public Vector3 targetPosition;
	private bool targetFound = false;
	public Transform playArea;
	public Transform racketNode;
	private bool swingUp = true;
	private bool stopSwing;

	void Start()
	{
		tennisBall = tennisBallTransform.gameObject.GetComponent<TennisBallBehaviour>();
		targetPosition = this.transform.position;
		speed = Random.Range(speedMin, speedMax);

		StartCoroutine("UpdateSwing");
	}

	public void ResetBehaviour()
	{
		this.targetFound = false;
		// Restarting by name cancels any prediction still running, so only the newest ball
		// direction is tracked.
		StopCoroutine("DetermineTarget");
		StartCoroutine("DetermineTarget");
	}

	void Update()
	{
		Vector3 movementVector = targetPosition - this.transform.position;

		// Clamp move direction
		movementVector = MathHelper.Clamp(movementVector, new Vector3(-1.0f, 0.0f, -1.0f), new Vector3(1.0f, 0.0f, 1.0f));

		transform.Translate(movementVector * speed * Time.deltaTime);

		if (!targetFound)
		{
			// Set before branching so only one serve or prediction is started per reset; the
			// prediction ResetBehaviour started is stopped for it.
			targetFound = true;
			StopCoroutine("DetermineTarget");

			// Ball hasn't been served yet, and ball is in our area
			if (!tennisBall.served && MathHelper.IsVectorInArea(tennisBall.transform.position, this.playArea))
			{
				stopSwing = true;
				StartCoroutine(ServeBall());
			}
			else
			{
				StartCoroutine("DetermineTarget");
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Reset our position and generate a new target destination
		if (other.tag.Equals("GameplayElement"))
		{
			Vector3 toTopTarget = aiTargetTop.transform.position - this.transform.position;
			Vector3 toBottomTarget = aiTargetBottom.transform.position - this.transform.position;

			// A random blend between the bottom and top aim points, clamped afterwards to the
			// allowed return angle.
			Vector3 chosenTargetDir = Vector3.Lerp(toBottomTarget, toTopTarget, Random.value);
			float angle = Mathf.Atan2(chosenTargetDir.x, chosenTargetDir.z) * Mathf.Rad2Deg;

			angle = MathHelper.ClampAngleDegrees(angle, this.reflectionAngleMin, this.reflectionAngleMax);

			chosenTargetDir = MathHelper.VectorFromAngle(angle * Mathf.Deg2Rad);
			this.tennisBall.direction = chosenTargetDir;
			this.tennisBall.served = true;

			// Play sound
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onHitSound, onHitVolume);
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.black;
		Gizmos.DrawRay(this.transform.position, MathHelper.VectorFromAngle( reflectionAngleMin * Mathf.Deg2Rad ) * 2.0f);
		Gizmos.DrawRay(this.transform.position, MathHelper.VectorFromAngle( reflectionAngleMax * Mathf.Deg2Rad ) * 2.0f);

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(this.targetPosition, 0.3f);
	}

	IEnumerator DetermineTarget()
	{
		bool hit = false;
		bool miss = false;

		// Allow the tennisball to accelerate away a bit, and wait a bit to simulate realism a little
		yield return new WaitForSeconds(timeIdleAfterHit);

		// Keep trying to predict the ball's position until we have either a hit, or a miss
		while (!hit)
		{
			// Create a plane for the plane we're playing on, and raycast to see if we will hit
			Plane plane = new Plane(new Vector3(1.0f, 0.0f, 0.0f), aiPlanePosition.position);
			Ray ray = new Ray(tennisBallTransform.position, tennisBall.direction);

			float rayDist = 0;
			// A plane with normal +x means the raycast hits only when the ball is heading toward
			// the AI plane. Otherwise the loop polls every frame until the direction changes.
			hit = plane.Raycast(ray, out rayDist);

			if (hit)
			{
				// Add a little random wait time before gettting a new target
				yield return new WaitForSeconds( Random.Range(0.0f, waitTimeMax) );

				// rayDist is read after the random wait, so the ball has already moved on and the
				// point is slightly stale.
				targetPosition = ray.GetPoint(rayDist);
				speed = Random.Range(speedMin, speedMax);
			}
			else if(!miss)
			{
				// We're missing, choose a target position within close proximity to play area for extra realism
				targetPosition = aiPlanePosition.position;
				// The miss target is set only once per prediction, so the AI doesn't jitter while
				// it waits.
				targetPosition.x += Random.Range(-0.5f, 1.0f);
				targetPosition.z += Random.Range(-2.5f, 2.5f);

				miss = true;
			}

			yield return null;
		}

		// Add some random variance to the position, but make sure that we stay somewhat withing our play area
		targetPosition += new Vector3(Random.Range(-randomRange, randomRange), Random.Range(-randomRange, randomRange), Random.Range(-randomRange, randomRange));
		targetPosition = MathHelper.ClampInArea(targetPosition, this.playArea);
	}

	IEnumerator ServeBall()
	{
		// Prevent the AI from trying to find a high-low ration for the ball towards its own field
		this.targetFound = true;

		yield return new WaitForSeconds(timeIdleBeforeServe);

		// Waits until UpdateSwing notices stopSwing and clears it, so the restart below never runs
		// two swing loops at once.
		while (this.stopSwing)
		{
			yield return null;
		}

		StartCoroutine("UpdateSwing");

		while (!tennisBall.served)
		{
			targetPosition = tennisBall.transform.position;
			yield return null;
		}
	}
	
	IEnumerator UpdateSwing()
	{
		while(!stopSwing)
		{
			float distance = (this.tennisBall.transform.position - this.transform.position).magnitude;
			if (distance <= distanceForSwing)
			{
				// Waits for the whole swing, then a 0.2 s pause, so one pass of the ball triggers
				// one swing.
				yield return StartCoroutine(SwingRacket());
				yield return new WaitForSeconds(0.2f);
			}
			yield return null;
		}

		stopSwing = false;
		yield return null;
	}

	IEnumerator SwingRacket()
	{
		// Radians swept in one swing, spread evenly over timeToSwing.
		float rotationToSwing = 3.3161256f;
		float time = 0.0f;

		while (time <= timeToSwing)
		{
			time += Time.deltaTime;
			// Determine whether we're raising, or lowering the racket
			if (swingUp)
			{
				racketNode.transform.RotateAround(Vector3.up, (rotationToSwing / timeToSwing) * Time.deltaTime);
			}
			else
			{
				racketNode.transform.RotateAround(Vector3.up, -(rotationToSwing / timeToSwing) * Time.deltaTime);
			}

			yield return null;
		}

		// Reverse the rotation
		swingUp = !swingUp;
		yield return null;
	}
}
