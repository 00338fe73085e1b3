using UnityEngine;

/// <summary>
/// A reusable death effect: PlayEffects shows its renderer, which fades out over duration;
/// playing stays true until then, so pooled owners wait for it.
/// </summary>
public class FlyDeathParticleBehaviour : MonoBehaviour
{
	public float duration = 0.5f;
	public bool playing;
	
	private float time;
	
	private void Awake()
	{
		renderer.enabled = false;
	}
	
	/// <summary>
	/// Restarts the effect when it is already playing.
	/// </summary>
	public void PlayEffects()
	{
		playing = true;
		time = 0;
		renderer.enabled = true;
		SetAlpha(1);
	}
	
	private void Update()
	{
		if(playing)
		{
			time += Time.deltaTime;
			playing = time < duration;
			renderer.enabled = playing;
			SetAlpha(1 - time / duration);
		}
	}
	
	private void SetAlpha(float alpha)
	{
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
}
