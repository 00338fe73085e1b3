using UnityEngine;
///<summary>
///BrickBreakerBallBehaviour is a class that handles the flow chart of the ball of the break out clone game
///</summary>
public class BrickBreakerBallBehaviour : GenericGameBehaviour
{
	private enum BallMode
	{
		Playing,
		WaitingForPlayerToShoot,
	};

	public enum ReflectionMode
	{
		FlatReflection,
		Direction,
		DirectionalReflection,
	}
	
	public Material normalMaterial; //when the material is not hitable
	public Material hitableMaterial; //when the material is hitable
	
	public float velocity = 1f; //the velocity on the current direction
	public Vector3 direction; //the 3-dimensional current direction of the ball (not NECESSARILY normalized!)
	public float hitableZoneTreshold = -2f; //the treshold value of the y-axis where the ball breaks bricks
	private bool hitable; //is the object hitable to break bricks?
	private bool hasBeenHit = false; //has the ball velocity gone through any Y directional changes?
	private float velocityMultiplier = 0f; //enables the velocity only if the player wants to shoot the ball
	public int lives = 3; //number of lives that the player has
	public GUIText livesGUI; //the text interface for the player
	private BallMode mode; //what the behaviour is currently doing
	
	public ReflectionMode reflectionMode = ReflectionMode.DirectionalReflection;
	public float reflectionInfluence = 1f;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		mode = BallMode.WaitingForPlayerToShoot;
		livesGUI.text = "Lives: " + lives;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update ()
	{
		base.Update();
		// The multiplier is 0 until Shoot sets it to 1, so the ball stays still while it waits for
		// the player to shoot.
		transform.Translate(direction * Time.deltaTime * velocity * velocityMultiplier);
		// Dropping below the threshold clears hasBeenHit, which lets the player redirect the ball
		// again on its next upward pass.
		if(transform.position.y > hitableZoneTreshold)
		{
			hitable = true;
		}
		else
		{
			hitable = false;
			hasBeenHit = false;
		}
		
		if(mode == BallMode.WaitingForPlayerToShoot)
		{
			Vector3 newPosition = GameObject.FindWithTag("Cursor").transform.position;
			// The ball sits 0.01 above the threshold so it counts as hitable while it waits on the
			// cursor.
			newPosition.y = hitableZoneTreshold + 0.01f;
			transform.position = newPosition;
			if(Input.GetButtonDown("Click"))
			{
				Shoot();
			}
		}
		
		UpdateMaterial();
	}

	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name="collision">Collision.</param>
	public override void OnCollisionEnter(Collision collision)
	{
		// Touching a "Target" costs a life, but the ball still bounces off it below.
		if(collision.gameObject.tag == "Target")
		{
			lives--;
			livesGUI.text = "Lives: " + lives;
		}
		HandleCollision(collision);
	}
	
	/// <summary>
	/// Raises the collision stay event.
	/// </summary>
	/// <param name="collision">Collision.</param>
	public void OnCollisionStay(Collision collision)
	{
		// Stay also reflects the ball, so a ball stuck in contact keeps being pushed out of the
		// collider.
		HandleCollision(collision);
	}
	
	/// <summary>
	/// Resets the ball.
	/// </summary>
	public void Reset()
	{
		mode = BallMode.WaitingForPlayerToShoot;
		velocityMultiplier = 0f;
	}
	
	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	public void OnDrawGizmos()
	{
		Vector3 size = new Vector3(2, 0, 2);
		Gizmos.color = Color.yellow;
		for(int i = -2; i < 3; i++)
		{
			for(int j = -2; j < 3; j++)
			{
				Gizmos.DrawWireCube(new Vector3(i*size.x, hitableZoneTreshold, j*size.z), size);
			}
		}
	}
	
	/// <summary>
	/// Updates the binded material.
	/// </summary>
	private void UpdateMaterial()
	{
		if(hitable == false)
		{
			if(renderer.material != normalMaterial)
			{
				renderer.material = normalMaterial;
			}
		}
		else
		{
			if(renderer.material != hitableMaterial)
			{
				renderer.material = hitableMaterial;
			}
		}
	}
	
	/// <summary>
	/// Handles the click logic depending on the mode.
	/// </summary>
	public override void HandleClick()
	{
		switch(mode)
		{
		case BallMode.WaitingForPlayerToShoot:
			break;
		case BallMode.Playing:
			Vector3 pos = transform.position;
			pos.y = 0;
			Vector3 cursorPos = GameObject.FindWithTag("Cursor").transform.position;
			cursorPos.y = 0;
			// The player can only redirect a rising ball, and only once until it drops below the
			// threshold again.
			if(direction.y > 0 && !hasBeenHit)
			{
				switch(reflectionMode)
				{
				case ReflectionMode.Direction:
					Vector3 finalDirection = pos - cursorPos;
					finalDirection.y = 0;
					finalDirection.Normalize();
					direction = finalDirection;
					// A larger reflectionInfluence gives a smaller downward component, so the ball
					// travels more sideways. For example, an influence of 2 gives y = -0.5 before
					// normalizing.
					direction.y = -1f / reflectionInfluence;
					direction.Normalize();
					break;
				case ReflectionMode.FlatReflection:
					direction = Vector3.Reflect(direction, new Vector3(0, -1, 0));
					break;
				case ReflectionMode.DirectionalReflection:
					Vector3 normal = pos - cursorPos;
					// This line has no effect because the next line overwrites y.
					normal.y = 0;		
					normal.y = -1f / reflectionInfluence;
					normal.Normalize();
					direction = Vector3.Reflect(direction, normal);
					break;
				}
				hasBeenHit = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// Shoot mode. setups the behaviour so it will have velocity.
	/// </summary>
	private void Shoot()
	{
		// With no lives left the ball stays parked on the cursor.
		if(lives > 0)
		{
			velocityMultiplier = 1;
			mode = BallMode.Playing;
		}
	}
	
	/// <summary>
	/// Handles the collision seen from the point of view of the game sense. <see cref="http://unity3d.com/support/documentation/ScriptReference/Collision-contacts.html"/> <see cref="http://www.youtube.com/watch?feature=player_embedded&v=ctxYxKa9PdI#t=3057s"/>
	/// </summary>
	/// <param name="collision">Collision.</param>
	public void HandleCollision(Collision collision)
	{
		Vector3 normal = Vector3.up;
		// The normal comes from a ray cast toward the closest bounds point, not from the contact
		// data.
		Vector3 collisionPoint = collision.collider.ClosestPointOnBounds(transform.position);
		Vector3 closestPointDirection = (collisionPoint - transform.position);
		
		Ray ray = new Ray(transform.position, closestPointDirection);
		RaycastHit hit;

		if(collision.collider.Raycast(ray, out hit, Mathf.Infinity))
		{
			normal = hit.normal;
			
			float dotProduct = Vector3.Dot(direction, normal);
			
			// The ball only reflects when it moves into the surface. A ball already moving away is
			// left alone, so it cannot bounce twice.
			if(dotProduct <= 0f)
			{
				direction = Vector3.Reflect(direction, normal);
				// Direction is normalized after every bounce, so speed depends only on velocity.
				direction.Normalize();
			}
		}
	}
}
