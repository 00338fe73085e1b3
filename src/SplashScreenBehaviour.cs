/*
 * Shows a pop-in splash: alpha and scale rise together, hold, then alpha fades while scale stays
 * at full size. The coroutine changes only the transparency field and scale, and Update writes
 * transparency into the material alpha every frame.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenBehaviour : MonoBehaviour 
{
	protected Vector3 originalSize;
	
	public float timeSplashScreenFadeIn = 0.5f;
	public float timeSplashScreenStay = 1.0f;
	public float timeSplashScreenFadeOut = 0.5f;
	
	/// <summary>
	/// Defaults to zero, so the splash stays invisible until ShowSplashScreen runs.
	/// </summary>
	private float transparency;
	
	void Start () 
	{
		originalSize = transform.localScale;
	}
	
	void Update () 
	{
		Color color = renderer.material.color;
		color.a = transparency;
		renderer.material.color = color;
	}
	
	public void ShowSplashScreen()
	{
		StartCoroutine(ShowSplashScreenCo());
	}
	
	protected IEnumerator ShowSplashScreenCo()
	{
		float time = 0.0f;
		
		while (time < timeSplashScreenFadeIn)
		{
			time += Time.deltaTime;
			transparency = Mathf.SmoothStep(0.0f,1.0f,time / timeSplashScreenFadeIn);
			
			// Scale follows the eased alpha, growing from zero to originalSize.
			transform.localScale = Vector3.Lerp(Vector3.zero,originalSize,transparency);
			
			yield return null;
		}
		
		time = 0;
		
		yield return new WaitForSeconds(timeSplashScreenStay);
		
		while (time < timeSplashScreenFadeOut)
		{
			time += Time.deltaTime;
			transparency = Mathf.SmoothStep(1.0f,0.0f,time / timeSplashScreenFadeOut);
			
			yield return null;
		}
	}
}
