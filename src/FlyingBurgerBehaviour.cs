/*
 * Flies a burger across the screen along a quadratic Bezier curve. When clicked, it hands off to a
 * falling burger that is created once in Awake and reused. Initialize builds a straight path
 * toward the other side whose length scales with the camera aspect, bends it through a random
 * control point, and mirrors the sprite when travelling right. The object counts as active while
 * either itself or its falling burger is active.
 */
using UnityEngine;

public class FlyingBurgerBehaviour : GenericGameBehaviour
{
	
	public FallingBurgerBehaviour	fallingBurgerPrefab;
	protected FallingBurgerBehaviour	fallingBurgerInstance;
	
	private float  	velocity;
	private Vector3 	begin;
	private Vector3		end;
	private Vector3		controlPoint;
	/// <summary>
	/// Curve parameter, from 0 at begin to 1 at end.
	/// </summary>
	private float		process;
	
	private Vector3     initialScale;
	
	public float  velocityMin    = 2.0f;
	public float  velocityMax    = 4.0f;
	public float  offsetSize     = 3.0f;
	private float invDistance    = 18.0f;

	public AudioClip flyInSound;
	protected AudioController audioController;
	public float flyInVolume = 1f;
	
	
	public void Awake()	{
		fallingBurgerInstance = Instantiate(fallingBurgerPrefab) as FallingBurgerBehaviour;
		initialScale = transform.localScale;
	}
	
	public override void Start()	{
		base.Start();
	}
	
	public override void Initialize()	{
		base.Initialize();
		audioController = ESUtilities.GetObjectOfType<AudioController>();
		transform.localScale = initialScale;
		fallingBurgerInstance.Deactivate();
		velocity	= Random.Range(velocityMin,velocityMax);
		process		= 0.0f;
		var distanceFactor = 0.75f;
		float aspect = Camera.main.aspect;
		// Example: an aspect of 16:9 gives a distance of about 1.33, so the path spans about 24
		// units in x.
		float distance = aspect * distanceFactor;
		begin	= transform.position;
		Vector3 diff = new Vector3(18.0f * distance, 0,0);
		// Speed is spread over the straight length, so a crossing takes about length divided by
		// velocity: 24 units at velocity 3 is roughly 8 seconds.
		invDistance = 1 / diff.magnitude;
		
		// Starting right of x 0 flies left; otherwise the scale is flipped on x so the sprite
		// faces right.
		if (begin.x > 0)
		{
			diff.x = -diff.x; }
		else
		{
			var scale = transform.localScale;
			scale.x = -scale.x;
			transform.localScale = scale;
		}
		
		end			= begin + diff;
		// A random offset of up to offsetSize in any direction, flattened to y 0, gives each path
		// a different bend.
		controlPoint 	= begin + diff * 0.5f + (Random.onUnitSphere * offsetSize);
		controlPoint.y = 0;
		
		audioController.PlaySound( flyInSound, flyInVolume );
	}
	
	
	public override void Update()	{
		base.Update();
		process		+= velocity * invDistance * Time.deltaTime;
		if (process > 1) {
			Deactivate();
		}
		transform.position = Spline.Bezier2(process, begin, controlPoint, end);
	}
	
	public override void HandleClickPressed()	{
		base.HandleClickPressed();
		Deactivate();
		
		fallingBurgerInstance.Activate();
		// The falling burger starts where the flying one was clicked.
		fallingBurgerInstance.transform.position = transform.position;
	}
	
	public override void Activate()
	{
		base.Activate();
		gameObject.SetActiveRecursively(true);
		Initialize();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		gameObject.SetActiveRecursively(false);
		
	}
	
	public override bool IsActive()	{
		return (base.IsActive() || fallingBurgerInstance.IsActive());
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(begin, new Vector3(.4f,.4f,.4f));
		Gizmos.DrawWireCube(end, new Vector3(.4f,.4f,.4f));
		Gizmos.DrawWireSphere(controlPoint,0.4f);
	}
}
