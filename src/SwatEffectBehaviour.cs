using UnityEngine;

/// <summary>
/// A pooled swat effect: Enable shows its renderer at a point, where it fades out over duration
/// and then hides itself. The GameObject stays active, so it is still found as a child.
/// </summary>
public class SwatEffectBehaviour : MonoBehaviour
{
	public float duration = 0.3f;
	
	private float timeLeft;
	
	private void Awake()
	{
		Disable();
	}
	
	/// <summary>
	/// Restarts the effect at position, cutting short a run still going.
	/// </summary>
	public void Enable(Vector3 position)
	{
		transform.position = position;
		timeLeft = duration;
		renderer.enabled = true;
		SetAlpha(1);
	}
	
	public void Disable()
	{
		timeLeft = 0;
		renderer.enabled = false;
	}
	
	private void Update()
	{
		if(renderer.enabled)
		{
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0)
			{
				Disable();
			}
			else
			{
				SetAlpha(timeLeft / duration);
			}
		}
	}
	
	private void SetAlpha(float alpha)
	{
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
}
