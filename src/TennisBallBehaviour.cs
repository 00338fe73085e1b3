using UnityEngine;

/// <summary>
/// Ball that speeds up while in play, bounces off walls, scores on "Target" surfaces, and takes its
/// direction from the racket that hits it.
/// </summary>
public class TennisBallBehaviour : GenericGameBehaviour
{
	private enum HitMode
	{
		Down,
		Up,
		Smash
	}

	public Vector3 direction;
	private Vector3 previousDirection;
	public float velocityMin = 2.0f;
	public float velocityMax = 15.0f;
	public float timeForMaxVelocity = 30.0f;
	public float reflectionAngleMin = 225.0f;
	public float reflectionAngleMax = 315.0f;
	private float velocity;
	private float velocityTimer;
	public float reflectionAngleMultiplier = 0.2f;
	public float reflectionAngleMaxRandom = 10.0f;
	public float smashThreshold = 0.1f;
	public float smashSpeedIncrease = 1.0f;
	private float smashVelocity;
	public bool freePlay = false;
	public Transform tennisFieldTop;
	public Transform tennisFieldBottom;
	public bool smashHandled;
	public AudioClip onHitSound;
	public AudioClip onScoreSound;
	public float onHitVolume;
	public float onScoreVolume;
	public bool served = false;
	private TennisAiBehaviour aiBehaviour;
	public Transform playArea;
	public Transform ballTexture;
	public float maxRotationalVelocity = 10.0f;
	private float rotationalVelocity;
	private bool hitHandled;
	private TennisGame game;
	private HitMode hitMode;

	public override void Start()
	{
		base.Start();

		// reset ball timer
		this.velocityTimer = 0.0f;

		game = GameObject.FindGameObjectWithTag("Game").GetComponent<TennisGame>();
		direction = new Vector3(-1, 0, 0);
		aiBehaviour = ESUtilities.GetObjectOfType<TennisAiBehaviour>(false);

		previousDirection = direction;
	}

	public override void Update()
	{
		base.Update();

		UpdateVelocity();
		transform.Translate(direction * (velocity + smashVelocity) * Time.deltaTime);
		// The rotation is reset every frame so Translate along direction stays in world axes. Spin
		// is shown on ballTexture instead.
		transform.rotation = Quaternion.identity;

		// Reset the AI if the direction has changed
		if (this.direction != previousDirection)
		{
			OnDirectionChange();
		}
	}

	public override void LateUpdate()
	{
		base.LateUpdate();

		this.previousDirection = direction;
	}

	public override void OnCollisionEnter(Collision other)
	{
		base.OnCollisionEnter(other);

		// We've bounced off of a playing surface, if the cursor or the enemy hit the ball
		if (other.gameObject.tag.Equals("Cursor") || other.gameObject.tag.Equals("Behaviour"))
		{
			served = true;
		}
		else
		{
			// Determine the direction of the collision and the surface we hit
			// Region are the walls, and the target surface
			if (other.gameObject.tag == "Target")
			{
				ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onScoreSound, onScoreVolume);

				// Check which player has scored
				if (this.transform.position.x > 0.0f)
				{
					game.IncrementScore(TennisGame.PlayerType.AI);
					scoreManager.AddScore(1, 1);
				}
				else
				{
					game.IncrementScore(TennisGame.PlayerType.Player);
					scoreManager.AddScore(1, 0);
				}
			}

			// Make it bounce
			Vector3 pos = other.collider.ClosestPointOnBounds(this.transform.position);
			Vector3 vectorToSurface = pos - this.transform.position;

			Ray ray = new Ray(transform.position, vectorToSurface);
			RaycastHit hit;
			if (other.collider.Raycast(ray, out hit, Mathf.Infinity))
			{
				Vector3 normal = hit.normal;
				direction = Vector3.Reflect(direction, normal);
				// Flattened to the playing plane, so a bounce can never push the ball up or down.
				direction.y = 0;
				direction.Normalize();
				// Velocity restarts from 0, but UpdateVelocity sets it again from the timer on the
				// next frame while the ball is served.
				velocity = 0;
			}
		}
	}

	public void OnCollisionStay(Collision other)
	{
		// We've bounced off of a playing surface, if the cursor or the enemy hit the ball
		if (other.gameObject.tag.Equals("Cursor") || other.gameObject.tag.Equals("Behaviour"))
		{
			served = true;
		}
	}

	public override void OnSelectionExit()
	{
		base.OnSelectionExit();

		hitHandled = false;
	}

	public override void HandleClick()
	{
		base.HandleClick();

		//Only the first tennisracket will actually change the balls direction.
		if(!hitHandled)
		{
			if (!MathHelper.IsVectorInArea(transform.position, playArea))
			{
			}

			served = true;

			// Find the cursor closest to the ball
			GameObject[] cursors = GameObject.FindGameObjectsWithTag("Cursor");

			TennisRacketBehaviour tennisRacket = null;
			foreach (GameObject Rackets in cursors)
			{
				TennisRacketBehaviour temp = Rackets.GetComponent<TennisRacketBehaviour>();

				// See if it's within the proximity of the close range
				if (MathHelper.IsVectorInArea(this.transform.position, temp.playArea))
				{
					direction = temp.averageDirection.normalized;
					tennisRacket = temp;
					break;
				}
			}

			// No rackets found, return
			if (tennisRacket == null)
			{
				Debug.LogWarning("no racket found, returning!");
				return;
			}

			//Find out if we should invert the directions
			Vector3 topField = this.tennisFieldTop.transform.position;
			Vector3 bottomField = this.tennisFieldBottom.transform.position;
			Vector3 playerDir = new Vector3(-1, 0, 0);

			// A flipped racket mirrors the aim points and forward direction in x, so the second
			// player hits toward -x.
			if (tennisRacket.flippedDirection)
			{
				topField.x = -topField.x;
				bottomField.x = -bottomField.x;
				playerDir.x = -playerDir.x;
			}

			if (freePlay)
			{
				// Check whether we within the directional boundaries. Otherwise clamp the angle to make sure it's not traveling backwards
				Vector3 tempDir = direction + (playerDir / reflectionAngleMultiplier);
				float angle = Mathf.Atan2(tempDir.x, tempDir.z) * Mathf.Rad2Deg;
				// For the flipped player the allowed arc, and the zero-swing angle below, turn by 180°.
				float arcTurn = tennisRacket.flippedDirection ? 180.0f : 0.0f;
				float clampedAngle = MathHelper.ClampAngleDegrees(angle, reflectionAngleMin + arcTurn, reflectionAngleMax + arcTurn);

				// Direction was just normalized, so this only triggers for a zero racket swing.
				if (direction.magnitude < this.smashThreshold)
				{
					clampedAngle = -90.0f + arcTurn;
				}

				direction = MathHelper.VectorFromAngle(clampedAngle * Mathf.Deg2Rad);
			}
			else
			{
				// Determine whether we're going down, up or smashing
				if (Mathf.Abs(direction.z) <= smashThreshold)
				{
					hitMode = HitMode.Smash;
				}
				else if (direction.z > 0.0f)
				{
					hitMode = HitMode.Up;
				}
				else
				{
					hitMode = HitMode.Down;
				}

				// Smashing or not? Going up or down?
				switch (hitMode)
				{
					case HitMode.Smash:
					{
						if (!smashHandled)
						{
							this.smashHandled = true;
							// The speed boost is applied once per click and stacks across clicks
							// until Reset.
							this.smashVelocity += this.smashSpeedIncrease;
						}

						this.direction = playerDir;

						break;
					}
					case HitMode.Up:
					{
						Vector3 dirToTarget = topField - this.transform.position;
						Vector3 aimingForForward = playerDir;

						// Near z = 0 this aims forward, and near the target's z it aims at the
						// target. A field whose z is 0 divides by zero.
						float proportionToTarget = 1.0f - this.transform.position.z / topField.z;
						proportionToTarget = Mathf.Clamp01(proportionToTarget);

						this.direction = Vector3.Lerp(aimingForForward, dirToTarget, proportionToTarget);
						this.direction.Normalize();

						break;
					}
					case HitMode.Down:
					{
						Vector3 dirToTarget = bottomField - this.transform.position;
						Vector3 aimingForForward = playerDir;

						float proportionToTarget = 1.0f - this.transform.position.z / bottomField.z;
						proportionToTarget = Mathf.Clamp01(proportionToTarget);

						this.direction = Vector3.Lerp(aimingForForward, dirToTarget, proportionToTarget);
						this.direction.Normalize();

						break;
					}
				}

				// Make sure that the hit angle is within playable angles
				if (tennisRacket.flippedDirection)
				{
					// Clamp these values in a rotated team towards the second player
					float angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
					// The allowed angle arc is turned by 180° for the flipped player.
					float clampedAngle = MathHelper.ClampAngleDegrees(angle, this.reflectionAngleMin + 180.0f, this.reflectionAngleMax + 180.0f);

					direction = MathHelper.VectorFromAngle(clampedAngle * Mathf.Deg2Rad);
				}
				else
				{
					float angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
					float clampedAngle = MathHelper.ClampAngleDegrees(angle, this.reflectionAngleMin, this.reflectionAngleMax);

					direction = MathHelper.VectorFromAngle(clampedAngle * Mathf.Deg2Rad);
				}
			}

            // Play our hit sound
            ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onHitSound, onHitVolume);

			hitHandled = true;
		}
	}

	public override void HandleClickReleased(bool targeted)
	{
		// Always passes true, whatever targeted was.
		base.HandleClickReleased(true);

		smashHandled = false;
		hitHandled = false;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.black;
		Gizmos.DrawRay(this.transform.position, MathHelper.VectorFromAngle( reflectionAngleMin * Mathf.Deg2Rad ) * 2.0f);
		Gizmos.DrawRay(this.transform.position, MathHelper.VectorFromAngle( reflectionAngleMax * Mathf.Deg2Rad ) * 2.0f);
	}

	/// <summary>
	/// Puts the ball back to its unserved state, at rest until served and then from base speed.
	/// Direction and position are left as they are.
	/// </summary>
	public void Reset()
	{
		velocity = 0.0f;
		velocityTimer = 0.0f;
		smashVelocity = 0.0f;
		served = false;
	}

	void UpdateVelocity()
	{
		// We're in the air right now, so let's increase the velocity
		if (served)
		{
			velocityTimer += Time.deltaTime;

			// Speed ramps linearly over timeForMaxVelocity. With the defaults, 15 s in play gives
			// lerp(2, 15, 0.5) = 8.5.
			float ratio = Mathf.Clamp01(velocityTimer / timeForMaxVelocity);
			velocity = Mathf.Lerp(velocityMin, velocityMax, ratio);

			// Make the tennis ball rotate for extra style
			ballTexture.transform.RotateAround(Vector3.up, rotationalVelocity * Mathf.Deg2Rad * Time.deltaTime);
		}
	}

	void OnDirectionChange()
	{
		// Notify the AI that has to draw a new target if they exist
		if (aiBehaviour)
		{
			aiBehaviour.ResetBehaviour();
		}

		rotationalVelocity = Random.Range(-maxRotationalVelocity, maxRotationalVelocity);
	}
}
