using UnityEngine;

/// <summary>
/// Small math helpers. An area is the box centred on a transform's position with its lossyScale
/// as size.
/// </summary>
public static class MathHelper
{
	public static Vector3 Abs(Vector3 v)
	{
		return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
	}
	
	/// <summary>
	/// Each axis min ≤ v ≤ max.
	/// </summary>
	public static bool Between(Vector3 v, Vector3 min, Vector3 max)
	{
		return Between(v.x, min.x, max.x) && Between(v.y, min.y, max.y) && Between(v.z, min.z, max.z);
	}
	
	/// <summary>
	/// Both ends included, so a shared band edge goes to the band checked first.
	/// </summary>
	public static bool Between(float v, float min, float max)
	{
		return min <= v && v <= max;
	}
	
	/// <summary>
	/// max is excluded, so an index can be checked against a count.
	/// </summary>
	public static bool Between(int v, int min, int max)
	{
		return min <= v && v < max;
	}
	
	public static Vector3 Clamp(Vector3 v, Vector3 min, Vector3 max)
	{
		return new Vector3(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y), Mathf.Clamp(v.z, min.z, max.z));
	}
	
	/// <summary>
	/// Brings the angle into the arc min..max (angles are equal every 360 degrees); outside the arc
	/// the nearer end is returned. For example 10 in the arc 225..315 gives 315.
	/// </summary>
	public static float ClampAngleDegrees(float angle, float min, float max)
	{
		// First into min..min+360.
		angle -= Mathf.Floor((angle - min) / 360) * 360;
		if(angle <= max)
		{
			return angle;
		}
		return angle - max < min + 360 - angle ? max : min;
	}
	
	/// <summary>
	/// The unit vector on the XZ plane whose Atan2(x, z) is the given angle.
	/// </summary>
	public static Vector3 VectorFromAngle(float radians)
	{
		return new Vector3(Mathf.Sin(radians), 0, Mathf.Cos(radians));
	}
	
	public static bool IsVectorInArea(Vector3 v, Transform area)
	{
		Vector3 half = Abs(area.lossyScale) * 0.5f;
		return Between(v, area.position - half, area.position + half);
	}
	
	public static Vector3 ClampInArea(Vector3 v, Transform area)
	{
		Vector3 half = Abs(area.lossyScale) * 0.5f;
		return Clamp(v, area.position - half, area.position + half);
	}
	
	/// <summary>
	/// Moves a point inside the area, as seen from above (x and z), out to the area's nearest side
	/// in x or z; points outside are kept, and y is left alone, so a flat area works too.
	/// </summary>
	public static Vector3 InverseClampInArea(Vector3 v, Transform area)
	{
		Vector3 centre = area.position;
		Vector3 half = Abs(area.lossyScale) * 0.5f;
		Vector3 offset = v - centre;
		// Distance to the nearer side on each axis, negative when outside on that axis.
		Vector3 gap = half - Abs(offset);
		if(gap.x < 0 || gap.z < 0)
		{
			return v;
		}
		if(gap.x <= gap.z)
		{
			v.x = centre.x + (offset.x < 0 ? -half.x : half.x);
		}
		else
		{
			v.z = centre.z + (offset.z < 0 ? -half.z : half.z);
		}
		return v;
	}
	
	/// <summary>
	/// A modulo that is never negative: -1 with n 14 gives 13.
	/// </summary>
	public static int GoogleModulo(int a, int n)
	{
		return (a % n + n) % n;
	}
	
	public static Vector3 RandomVectorBetween(Vector3 min, Vector3 max)
	{
		return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
	
	/// <summary>
	/// Where value lies from min (0) to max (1), clamped to 0..1.
	/// </summary>
	public static float Remap(float min, float max, float value)
	{
		return Mathf.InverseLerp(min, max, value);
	}
	
	public static float Smoothstep(float edge0, float edge1, float x)
	{
		float t = Remap(edge0, edge1, x);
		return t * t * (3 - 2 * t);
	}
	
	public static float Smootherstep(float edge0, float edge1, float x)
	{
		float t = Remap(edge0, edge1, x);
		return t * t * t * (t * (t * 6 - 15) + 10);
	}
}
