using UnityEngine;

/// <summary>
/// Cursor that follows mouse or touch inside playArea and tracks its recent movement as an averaged
/// direction.
/// </summary>
public class TennisRacketBehaviour : CursorBehaviour
{
	
	/**
	 * Direction the player is currently moving.
	 * This will be the average of a set time period.
	 */
	public Vector3 averageDirection;
	public float directionAveragerTime = 0.5f;
	
	private VectorAverager vectorAverager;
	
	/**
	 * The area the player can move in.
	 */
	public Transform playArea;
	
	public bool flippedDirection;
	
	protected override void Start()
	{
		base.Start();
		
		// The averager must exist before Update, HandleClickPressedAt or HandleClickAt use it.
		vectorAverager = new VectorAverager(directionAveragerTime,true);
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Restrict cursor's postion to playArea.
		transform.position = MathHelper.ClampInArea(transform.position,playArea);
		
		// Update Average velocity
		vectorAverager.Update();
		// Read after the clamp above, so the average reflects movement within playArea.
		averageDirection = vectorAverager.GetAverage();

		Debug.DrawRay(worldPosition, averageDirection * 10, Color.red);
	}
	
	protected override void UpdatePosition()
	{
		// Saved before the new position is read so deltaPosition spans exactly one frame.
		previousPosition = worldPosition;
		
		// Get the mouse position if on a particular platform
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			screenPosition = Input.mousePosition;
		}
		
		// Only touches landing in playArea move the racket; with several such touches the last one
		// wins.
		foreach(Touch touch in Input.touches)
		{
			// A depth of 10 units places the point on a plane in front of the camera; a zero depth
			// would map every touch to the camera position.
			Vector3 position = new Vector3(touch.position.x,touch.position.y,10.0f);
			
			Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(position);
			
			if (MathHelper.IsVectorInArea(touchWorldPosition,playArea))
			{
				screenPosition = touch.position;
			}
		}

		Vector3 vector = new Vector3(screenPosition.x,screenPosition.y,10.0f);
		
		// Convert to World Position
		worldPosition = Camera.main.ScreenToWorldPoint(vector);
		
		transform.position = worldPosition;
		
		deltaPosition = worldPosition - previousPosition;
	}
	
	protected override void LateUpdate()
	{
		base.LateUpdate();
		
		// Clamped again after the base LateUpdate in case it moved the transform outside playArea.
		transform.position = MathHelper.ClampInArea(transform.position,playArea);
	}
	
	public override void HandleClickPressedAt(Vector3 position)
	{
		base.HandleClickPressedAt(position);
		
		// A new press starts a fresh average so movement from the previous drag does not skew it.
		vectorAverager.Reset();
	}
	
	public override void HandleClickAt(Vector3 position)
	{
		base.HandleClickAt(position);
		
		vectorAverager.AddVector(worldPosition - previousPosition);
	}
}
