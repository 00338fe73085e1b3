using UnityEngine;

// Implements the logic for a 2D cursor
public class BrickBreakerCursorBehaviour : CursorBehaviour
{
	public Transform brickBreakerCollider;
	public BrickBreakerBall2D[] balls;
	public Transform clampArea;
	public Transform clickArea;
	public float forceMin;
	public float forceMax = 2;
	public float influenceRangeMin = 2;
	public float influenceRangeMax = 10;
	protected  Vector3 lastClickPosition;
	protected Vector3 clampedLastClickPosition;
	
	protected bool handleClick;
	
	protected bool allowedToSpawn;
	
	public Transform ballPrefab;

	public Vector3 ballLauchDirection = new Vector3(-0.7f,0,0.3f);

	protected bool ballSpawned = true;
	
	protected override void Start () 
	{
		base.Start();
		// On touch platforms mouse input is switched off, so only the base class's other input
		// path drives the cursor.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			disableMouseInput = true;
		}
	}
	
	protected override void Update () 
	{
		base.Update();
		// Clamp the mouse position to the clamp area
		transform.position = MathHelper.ClampInArea(lastClickPosition,clampArea);
		// Normalized every frame because the public value can be edited in the inspector at any
		// time.
		ballLauchDirection.Normalize();
	}
	
	// Use it instead of OnMouseDown, we want to process the click in the next frame
	protected override void LateUpdate()
	{
		base.LateUpdate();
		if(handleClick)
		{
			handleClick = false;
			// Change the direction of all balls in the defined rectangle
			
			foreach(BrickBreakerBall2D ball in balls)
			{
				if(MathHelper.IsVectorInArea(ball.transform.position,clickArea))
				{
					Vector3 direction = clampedLastClickPosition - ball.transform.position;
					float length = direction.magnitude;
					// The distance is remapped between the influence range limits, then inverted,
					// so nearer balls get a force closer to forceMax.
					float forceRange = MathHelper.Remap(influenceRangeMin,influenceRangeMax,length);
					forceRange = Mathf.SmoothStep(forceMin,forceMax,1-forceRange); // forceMin is actually max and can be min
					direction.y = 0;
					direction.Normalize();
					// The push is added to the current heading, away from the click point, rather
					// than replacing it.
					ball.direction = ball.direction + (-direction*forceRange);
					ball.direction.Normalize();
					ball.isActive = true;
				}
			}
			
			// Spawn a new ball if neccesary
			if(!ballSpawned && allowedToSpawn)
			{
				ballSpawned = true;
				Transform tmpTransform = Instantiate(ballPrefab,clampedLastClickPosition,Quaternion.identity) as Transform;
				BrickBreakerBall2D ball = tmpTransform.GetComponent<BrickBreakerBall2D>();
				ball.bonusBall = false;
				ball.direction = ballLauchDirection;
			}
		}
	}
	
	public override void HandleClickPressedAt(Vector3 position)
	{
		lastClickPosition = position;
		clampedLastClickPosition = MathHelper.ClampInArea(position,clampArea);
		// The ball list is refreshed on every press so LateUpdate steers balls spawned since the
		// previous click.
		balls = ESUtilities.GetObjectsOfType<BrickBreakerBall2D>(true);
		// While in a click area it should handle the mouse click (in LateUpdate)
		bool insideBallArea = false;
		if(MathHelper.IsVectorInArea(lastClickPosition,clickArea) && gameController.gameStarted)
		{
			handleClick = true;
		}
		if(balls.Length == 0)
		{
			// With no balls left the cursor is re-armed so the next click in LateUpdate can spawn
			// one.
			ResetBall();
		}
		
		if(handleClick)
		{
			foreach(BrickBreakerBall2D ball in balls)
			{
				if(MathHelper.IsVectorInArea(ball.transform.position,clickArea))
				{
					insideBallArea = true;
				}
			}
		}
		
		if(insideBallArea)
		{
			PlaySwatEffectAt(clampedLastClickPosition);
		}
	}
	
	public virtual void ResetBall()
	{
		ballSpawned = false;
	}
	
	public void SetAllowedToSpawn(bool allowed)
	{
		allowedToSpawn = allowed;
	}
}
