/*
 * Turns cursor motion into a swing: each frame the cursor's displacement, capped at
 * maxDeltaMagnitude, is fed into a time-window averager. Its result, averageDirection, is what
 * golf balls read when struck, and the cursor grows with that speed.
 */
using UnityEngine;

public class GolfClubBehaviour : CursorBehaviour 
{

	public float directionAveragerTime = 0.5f;
	public float maxDeltaMagnitude = 1;
	
	public Vector3 averageDirection;
	private VectorAverager vectorAverager;

	public float minScale = 1;
	public float maxScale = 3;

	public float velocityForMinScale = 0.1f;
	public float velocityForMaxScale = 3;

	private Vector3 originalScale;
	
	protected override void 	Start () 
	{
		base.Start();

		vectorAverager = new VectorAverager(directionAveragerTime, true);
		originalScale = transform.localScale;
	}
	
	protected override void Update () 
	{
		base.Update();
		
		vectorAverager.Update();
		
		// Read before this frame's displacement is added, so it reflects motion up to the previous
		// frame.
		averageDirection = vectorAverager.GetAverage();

		Debug.DrawRay(worldPosition + new Vector3(0,1,0), averageDirection * 10, Color.red);

		var lerp = MathHelper.Remap(velocityForMinScale, velocityForMaxScale, averageDirection.magnitude);
		var scale = Mathf.Lerp(minScale, maxScale, lerp);
		var tempScale = originalScale;
		tempScale *= scale;
		transform.localScale = tempScale;

		var velocity = worldPosition - previousPosition;
		if(velocity.sqrMagnitude > maxDeltaMagnitude * maxDeltaMagnitude)
		{
			velocity = velocity.normalized * maxDeltaMagnitude;
		}
		
		vectorAverager.AddVector(velocity);
	}

	public override void HandleClickPressedAt(Vector3 position)
	{
		// Resets previousPosition to the press point so the next displacement is measured from
		// there; the base handler is not called.
		previousPosition = position; 
	}

	public override void HandleClickAt(Vector3 position) 
	{
		base.HandleClickAt(position);
	}

	
}
