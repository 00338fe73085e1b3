using UnityEngine;

/// <summary>
/// Spline points.
/// </summary>
public static class Spline
{
	/// <summary>
	/// The quadratic Bézier point at t: p0 at 0, p2 at 1, pulled toward p1 between.
	/// </summary>
	public static Vector3 Bezier2(float t, Vector3 p0, Vector3 p1, Vector3 p2)
	{
		float u = 1 - t;
		return p0 * (u * u) + p1 * (2 * u * t) + p2 * (t * t);
	}
}
