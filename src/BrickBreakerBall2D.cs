using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class is only needed for 2D mode and defines the movement of the balls
/// </summary>
public class BrickBreakerBall2D : GenericGameBehaviour
{
	public float velocity = 1;						// Default velocity of the ball
	protected float velocityMultiplier = 1;			// This field can be used for a simply setting of difficulty
	
	public Vector3 direction = new Vector3(0.1f, 0, 0.9f);
	protected Vector3 targetPoint;
	protected bool targetValid;

	// allows to disable the lerping for instance (with music ...)
	public bool lerpEnabled = true;
	// allows the user to define a different velocity
	public float lerpSpeed = 2f;

	protected float lastCursorCollision;			// Timestamp of the last collision with the cursor
	public Transform childTransform;				// The transform of the ball mesh for color changes
	protected bool handleCollision;					// Handle the collision in LateUpdate
	
	public bool bonusBall = true;
	
	protected BrickBreakerGame game;
	
	protected Transform playArea;
	
	protected bool shouldBlink;
	
	public AudioClip onCollisionSound;
	public float onCollisionVolume;
	
	protected bool playOnCollisionSound;
	
	protected AudioController audioController;
	
	protected bool isBeingDestroyed;
	
	public bool isActive;

	public override void Start () 
	{
		// Direction must be normalized
		base.Start();
		// Start runs once, so a direction set on the instance afterwards (by the cursor, for
		// instance) is not normalized here.
		direction.Normalize();
		audioController = ESUtilities.GetObjectOfType<AudioController>();
		game = ESUtilities.GetObjectOfType<BrickBreakerGame>();
		if(game != null)
		{
			// The multiplier is read once at spawn, so balls already in play keep their old speed
			// when the wave or level changes.
			velocityMultiplier = ESUtilities.GetObjectOfType<BrickBreakerGame>().GetBallSpeedMultiplier();	
		}
		else
		{
			velocityMultiplier = 1;
		}
		playArea = GameObject.FindGameObjectWithTag("Area").transform;
		isBeingDestroyed = false;
	}
	
	public override void Update () 
	{
		base.Update();
		UpdateDirection();
		// Leaving the play area destroys the ball as a bonus ball, so it never costs a life.
		if(!MathHelper.IsVectorInArea(transform.position,playArea))
		{
			bonusBall = true;
			DestroyGameBehaviour();
		}
	}

	public override void LateUpdate() // Since we want to use raycasts we should update them after everything else has been updated
	{
		base.LateUpdate();
		
		if(isBeingDestroyed)
		{
			return;
		}
		
		// Handle collisions first
		handleCollision = false;
		Vector3 deltaPosition = direction*velocity*velocityMultiplier*Time.deltaTime;
		// The cast covers exactly this frame's travel, so any hit found is one the ball would
		// reach before the Translate at the end of this method.
		RaycastHit[] final = Physics.SphereCastAll(transform.position,transform.lossyScale.x*0.5f,deltaPosition,velocity*velocityMultiplier*Time.deltaTime); 
		Vector3 normal = Vector3.zero;
		foreach(RaycastHit hit in final)
		{
			// The sphere cast will always detect a collision at the current position, since we move the ball forward
			// we should ignore this collision
			if(hit.collider.tag == "Cursor")
				continue;
			
			// Check if the hit collider has a "HandleHit" function to comunicate the hit if it has one
			if(hit.collider.tag == "Target")
			{
				BrickBreakerBrickBehaviour brick = hit.collider.gameObject.GetComponent<BrickBreakerBrickBehaviour>();
				if(brick)
				{
					brick.HandleHit(-hit.normal);
					playOnCollisionSound = true;
				}
			}
			else if(hit.collider.tag == "Finish")
			{
				if(!bonusBall)
				{
					shouldBlink = true;
					playOnCollisionSound = true;
				}
				DestroyGameBehaviour();
			}
			else if(hit.collider.tag == "AlternativeTarget")
			{
				// The side of the centre line the ball is on decides which player scores: x below
				// zero credits player 1, otherwise player 0.
				if(transform.position.x < 0)
				{
					scoreManager.AddScore(1,1);
				}
				else
				{
					scoreManager.AddScore(1,0);
				}
				playOnCollisionSound = true;
				shouldBlink = true;
				ESUtilities.GetObjectOfType<MultiplayerGrid>().ResetGrid();
			}
			else
			{
				playOnCollisionSound = true;
			}
			
			// Normals of every facing hit are summed, so a corner hit against two surfaces
			// reflects off their average instead of twice.
			if(Vector3.Dot(hit.normal,-direction) > 0)
			{
				// only take into account normals the ball is "facing"
				normal += hit.normal;
			}
			else
			{
				Debug.LogWarning("ignored non-facing normal! " + hit.normal);
			}
		}
		// Movement is kept in the x/z plane; without zeroing y a tilted normal would push the ball
		// off the play plane.
		normal.y = 0;
		if(normal != Vector3.zero)
		{
			normal.Normalize();
			// Reflect the direction
			direction = Vector3.Reflect(direction,-normal);
			direction.y = 0;
			direction.Normalize();
			// Since we changed the direction manualy the target will increase this movement the next frame by a huge amount
			// we should therefore invalidate the target
			targetValid = false;
		}
		
		if(playOnCollisionSound)
		{
			playOnCollisionSound = false;
			audioController.PlaySound(onCollisionSound,onCollisionVolume);
		}
		
		// Then handle movement
		if(gameController.gameStarted)
		{
			// A normal ball waits until a click activates it, while bonus balls move as soon as
			// the game has started.
			if(isActive || bonusBall)
			{
				transform.Translate(direction*velocity*velocityMultiplier*Time.deltaTime);
			}
		}
	}

	public void SetTarget(Vector3 target)
	{
		targetPoint = target;
		targetValid = true;
	}
	
	public void UpdateDirection()
	{
		if(targetValid)
		{
			// Only the horizontal heading to the target counts; if the target is at the ball's
			// position this becomes zero and, when lerping is off, so does the direction.
			Vector3 lerpTarget = targetPoint-transform.position;
			lerpTarget.y = 0;
			lerpTarget.Normalize();
			
			if(lerpEnabled)
			{
				// With lerpSpeed 2 at 60 fps the direction moves about 3% of the way to the target
				// each frame.
				direction = Vector3.Lerp(direction,lerpTarget,Time.deltaTime*lerpSpeed);	
			}
			else
			{
				direction = lerpTarget;
			}
			direction.Normalize();
		}
	}
	
	public override void DestroyGameBehaviour()
	{
		StartCoroutine(DestroyGameBehaviourCo());
	}
	
	public IEnumerator DestroyGameBehaviourCo()
	{
		// Set first so LateUpdate stops casting and moving during the blink; the zeroed direction
		// also keeps the ball still.
		isBeingDestroyed = true;
		direction = Vector3.zero;
		// If the ball is a normal one, there should exist a bonus one
		if(!bonusBall)
		{
			var balls = ESUtilities.GetObjectsOfType<BrickBreakerBall2D>();
			bool bonusBallFound = false;
			// Only the first bonus ball found becomes the new normal ball; when one exists no life
			// is lost and the blink is skipped.
			foreach(BrickBreakerBall2D ball in balls)
			{
				if(ball.bonusBall && !bonusBallFound)
				{
					ball.bonusBall = false;
					bonusBallFound = true;
					shouldBlink = false;
				}
			}
			if(game && !bonusBallFound)
			{
				ESUtilities.GetObjectOfType<BrickBreakerGame>().DecreaseBalls();
			}
		}
		if(shouldBlink)
		{
			// Make the balls blink before really destroying the ball
			float time = 0;
			float blinkTime = 1;
			float frequency = 4;
			while(time < blinkTime)
			{
				time += Time.deltaTime;
				// The cosine starts at full opacity and completes four fade cycles in the
				// one-second blink.
				float transparency = Mathf.Cos(time*frequency*Mathf.PI*2)*0.5f+0.5f;
				Color color = childTransform.renderer.material.color;
				color.a = transparency;
				childTransform.renderer.material.color = color;
				yield return null;
			}	
		}
		base.DestroyGameBehaviour();
	}
}
