using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the hit effect in, holds it, then fades it out; the alpha is written to the material every
/// frame.
/// </summary>
public class GolfBallHitParticle : MonoBehaviour 
{
	public float timeFadeIn = 0.5f;
	public float timeStay = 1f;
	public float timeFadeOut = 0.5f;

	protected AnimatedTexture animatedTexture;
	
	private float transparency;
	
	// Use this for initialization
	void Start () 
	{
		animatedTexture = GetComponentInChildren<AnimatedTexture>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		var tempColor = renderer.material.color;
		tempColor.a = transparency;
		renderer.material.color = tempColor;
		
		if(Input.GetKeyDown(KeyCode.Space))
		{
			ShowParticle();
		}
	}
	
	public void ShowParticle()
	{
		animatedTexture.Reset();
		
		// Calling this again while a run is active stops it, so only the new run writes to
		// transparency.
		StopAllCoroutines();
		StartCoroutine(EffectCo());
	}
	
	protected IEnumerator EffectCo()
	{
		var time = 0.0f;
		
		while(time < timeFadeIn)
		{
			time += Time.deltaTime;
			
			transparency = Mathf.SmoothStep(0, 1, time / timeFadeIn);
			
			yield return null;
		}
		
		// time is reset before the hold so that the fade-out starts from zero.
		time = 0;
		yield return new WaitForSeconds(timeStay);
		
		while(time < timeFadeOut)
		{
			time += Time.deltaTime;
			
			transparency = Mathf.SmoothStep(1, 0, time / timeFadeOut);
			
			yield return null;
		}		
	}
}
