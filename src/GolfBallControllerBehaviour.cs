/*
 * Controls one golf ball: a click on the enabled ball launches it with a force taken from the golf
 * club cursor's averaged motion, softened near the hole and capped at maxForce. The root follows
 * the physics child, shrinks as the ball drops below its starting height and is reset if it leaves
 * the play area. Once a hit ball has nearly stopped, the ball disables itself, which
 * GolfPlayerManager reads as the end of the turn.
 */
using UnityEngine;

public class GolfBallControllerBehaviour : GenericGameBehaviour 
{
	public bool canBeHit = true;

	public float maxLauchVelocity = 1;
	public float forceMultiplier = 1000;
	public float maxForce = 500;
	public float minWaitTime = 0.2f;

	public Vector3 maxSize = new Vector3(1,1,1);
	public Vector3 minSize = new Vector3(0.5f,0.5f,0.5f);

	public float distanceForMinSize = 1.0f;

	public AnimationCurve velocityMultiplier = new AnimationCurve(new Keyframe(0,0),new Keyframe(1,1));

	public float distanceForSlowDown = 2;
	public AnimationCurve velocitySlowdown = new AnimationCurve(new Keyframe(0,1),new Keyframe(1,0.5f));

	private GolfClubBehaviour golfClub;

	/// <summary>
	/// Clamp bounds for the club direction: (1,1,1) scaled to length maxLauchVelocity, so each
	/// component is about 0.577 times it, and its negation.
	/// </summary>
	private Vector3 maxVelocity;
	private Vector3 minVelocity;
	
	/// <summary>
	/// Time since the last hit; a hit resets it so the still ball is not disabled before physics
	/// has moved it.
	/// </summary>
	private float waitTime;

	private Vector3 originalSize;

	protected Transform playArea;

	public Transform childTransform;

	public AudioClip onHitSound;
	public float onHitVolume = 1.0f;

	private Vector3 startingPoint;
	private Vector3 endPoint;

	private AudioController audioController;

	private bool ballEnabled = false;

	private bool clicked = false;

	private bool launchOnRelease = false;

	protected GolfBallHitParticle hitParticle;

	protected Color startingColor;

	public int index = -1;

	public virtual void Awake()
	{
		startingColor = new Color(0.5f, 0.5f, 0.5f, 1);
	}

	public override void Start()
	{
		base.Start();

		var cursor = GameObject.FindGameObjectWithTag("Cursor");
		golfClub = cursor.GetComponent<GolfClubBehaviour>();	

		maxVelocity = new Vector3(1,1,1);
		maxVelocity.Normalize();
		maxVelocity *= maxLauchVelocity;
		minVelocity = -maxVelocity;

		startingPoint = transform.position;

		originalSize = transform.localScale;

		audioController = ESUtilities.GetObjectOfType<AudioController>();

		var target = GameObject.FindGameObjectWithTag("Target");
		if(target)
		{			
			endPoint = target.transform.position;
			endPoint.y = 0;
		}
		else
		{
			Debug.LogError("cannot find object with tag: 'target'!");
		}

		playArea = GameObject.FindGameObjectWithTag("Area").transform;

		hitParticle = ESUtilities.GetObjectOfType<GolfBallHitParticle>();

		canBeHit = true;
	}

	// Update is called once per frame
	public override void Update() 
	{
		base.Update();
		
		waitTime += Time.deltaTime;
		// A hit ball that has come to rest (squared speed under 0.01) after minWaitTime ends the
		// turn; canBeHit stays false until EnableBall.
		if(waitTime > minWaitTime)
		{
			if(childTransform.rigidbody.velocity.sqrMagnitude < 0.01f && !canBeHit && ballEnabled)
			{
				DisableBall();
			}
		}

		if(MathHelper.IsVectorInArea(transform.position, playArea) == false)
		{
			Debug.LogWarning("ball left game area! restting object!");
			childTransform.position = startingPoint;
			transform.position = startingPoint;
			childTransform.rigidbody.velocity = Vector3.zero;
		}

		// Example: with distanceForMinSize 1, a ball 0.5 below its start is scaled halfway between
		// maxSize and minSize, times its original scale.
		var distance = Mathf.Clamp01((startingPoint.y - transform.position.y) / distanceForMinSize);
		var vector = Vector3.Lerp(maxSize, minSize, distance);
		vector.Scale(originalSize);
		transform.localScale = vector;

		if(ballEnabled && Input.GetButtonDown("Click"))
		{
			clicked = true;
		}

		if(clicked && Input.GetButtonUp("Click"))
		{
			clicked = false;
			if(launchOnRelease && canBeHit)
			{
				Vector3 direction;
				if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					direction = MathHelper.Clamp(golfClub.averageDirection * 2, minVelocity, maxVelocity);
				}
				else
				{
					direction = MathHelper.Clamp(golfClub.averageDirection, minVelocity, maxVelocity);				
				}
				// A launch on release always takes the curve's value at 1, whatever the swing
				// speed.
				var multiplier = velocityMultiplier.Evaluate(1);
				LaunchBall(direction, multiplier);
			}
			launchOnRelease = false;
		}
	}

	public override void LateUpdate()
	{
		transform.position = childTransform.position;
	}

	public override void HandleClick()
	{
		if(ballEnabled)
		{
			// If the button was not already held, the launch waits for the release in Update;
			// otherwise the ball is struck now.
			if(!clicked)
			{
				launchOnRelease = true;
			}
			
			base.HandleClick();

			if(canBeHit && !launchOnRelease)
			{
				Vector3 direction;
				if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
				{
					direction = MathHelper.Clamp(golfClub.averageDirection * 2, minVelocity, maxVelocity);
				}
				else
				{
					direction = MathHelper.Clamp(golfClub.averageDirection, minVelocity, maxVelocity);				
				}
				// Here the multiplier depends on swing speed: the direction's length as a fraction
				// of maxLauchVelocity, read off velocityMultiplier.
				var multiplier = velocityMultiplier.Evaluate(Mathf.Clamp01(direction.magnitude / maxLauchVelocity));
				LaunchBall(direction, multiplier);
			}
		}
	}

	public void EnableBall()
	{
		GetComponentInChildren<Renderer>().material.color = startingColor;
		
		canBeHit = true;
		ballEnabled = true;
	}

	public void DisableBall()
	{		
		var color = startingColor * 0.5f;
		GetComponentInChildren<Renderer>().material.color = color;
		ballEnabled = false;
	}

	public bool IsEnabled()
	{
		return ballEnabled;
	}

	public void LaunchBall(Vector3 direction, float multiplier)
	{
		var tempVector = endPoint - transform.position;
		tempVector.y = 0;
		// Within distanceForSlowDown of the hole, hits are softened: at the hole the curve is read
		// at 1 (0.5 with the default curve), and at or beyond that distance at 0 (1 by default).
		var distance = Mathf.Clamp(tempVector.magnitude, 0.0f, distanceForSlowDown);
		var distanceFromEndPoint = distance / distanceForSlowDown;
		var hardnessMultiplier = velocitySlowdown.Evaluate(1-distanceFromEndPoint);

		// The turn is spent even if the force turns out to be zero; Update then disables the
		// resting ball.
		canBeHit = false;
		
		var force = direction * multiplier * forceMultiplier * hardnessMultiplier;
		
		if(force.sqrMagnitude > maxForce * maxForce)
		{
			force.Normalize();
			force *= maxForce;
		}
			
		// Only a real hit counts as a stroke: one point is added for this ball's index and the hit
		// effect is shown.
		if(force.sqrMagnitude > float.Epsilon)
		{
			childTransform.rigidbody.AddForce(force);
			waitTime = 0;
			
			scoreManager.AddScore(1, index);
			audioController.PlaySound(onHitSound, onHitVolume);
			
			var tempTransform = hitParticle.transform.parent;
			tempTransform.transform.rotation = Quaternion.LookRotation(direction.normalized);
			// The effect sits behind the ball, farther back for weaker hits: 0 units at a force of
			// 1000 or more, 1 unit at 200 or less.
			tempTransform.transform.position = transform.position - direction.normalized * Mathf.InverseLerp(1000, 200, force.magnitude);
			
			hitParticle.ShowParticle();
		}
	}
}
