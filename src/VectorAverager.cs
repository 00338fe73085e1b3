using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Averages the vectors added in the last seconds. Update must be called each frame to drop the
/// older ones.
/// </summary>
public class VectorAverager
{
	private float seconds;
	private bool enabled;
	private Queue<float> times = new Queue<float>();
	private Queue<Vector3> vectors = new Queue<Vector3>();
	
	public VectorAverager(float seconds, bool enabled)
	{
		this.seconds = seconds;
		this.enabled = enabled;
	}
	
	/// <summary>
	/// Ignored while disabled.
	/// </summary>
	public void AddVector(Vector3 vector)
	{
		if(enabled)
		{
			times.Enqueue(Time.time);
			vectors.Enqueue(vector);
		}
	}
	
	public void Update()
	{
		while(times.Count > 0 && Time.time - times.Peek() > seconds)
		{
			times.Dequeue();
			vectors.Dequeue();
		}
	}
	
	/// <summary>
	/// The mean of the kept vectors, zero when there are none.
	/// </summary>
	public Vector3 GetAverage()
	{
		Vector3 sum = Vector3.zero;
		foreach(Vector3 vector in vectors)
		{
			sum += vector;
		}
		return vectors.Count == 0 ? sum : sum / vectors.Count;
	}
	
	public void Reset()
	{
		times.Clear();
		vectors.Clear();
	}
	
	public void Enable()
	{
		enabled = true;
	}
	
	/// <summary>
	/// Stops recording; the kept vectors stay until they age out or Reset.
	/// </summary>
	public void Disable()
	{
		enabled = false;
	}
	
	public bool IsEnabled()
	{
		return enabled;
	}
}
