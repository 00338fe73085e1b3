/*
 * Animates one explosion piece: PlayEffects restarts it from this object's local origin with a
 * random velocity, spin and gravity, and fades the child in, holds it, then fades it out. The end
 * of the fade stops the motion too.
 */
using UnityEngine;
using System.Collections;

public class HamburgerExplosionParticleBehaviour : MonoBehaviour 
{
	public Vector3 velocityMin;
	public Vector3 velocityMax;

	public float rotationSpeedMin;
	public float rotationSpeedMax;

	public float timeToFadeIn;
	public float timeToStayOpaque;
	public float timeToFadeOut;
	
	public float gravity;

	public Transform childTransform;

	// Use this for initialization
	void Start () 
	{
		// Hidden until the first fade frame, so a piece that is never played stays invisible.
		childTransform.renderer.enabled = false;
	}

	public void PlayEffects()
	{		
		// Stopping first lets a pooled piece be replayed mid-flight without two runs moving it.
		DisableBehaviour();

		transform.localPosition = Vector3.zero;
		StartCoroutine(UpdateTransform());
		StartCoroutine(UpdateColor());
	}

	public void DisableBehaviour()
	{
		StopAllCoroutines();
	} 

	private IEnumerator UpdateTransform()
	{
		yield return null;

		var velocity = MathHelper.RandomVectorBetween(velocityMin, velocityMax);
		
		var rotation = Random.Range(0.0f, 360.0f);
		childTransform.RotateAround(Vector3.up, rotation);
		var rotationSpeed = Random.Range(rotationSpeedMin, rotationSpeedMax);
		
		// Loops until stopped; the closing DisableBehaviour in UpdateColor is what ends it.
		while(true)
		{
			// Gravity accelerates along z, not y, and Translate moves in the object's own axes.
			velocity += new Vector3(0,0,gravity) * Time.deltaTime;
			transform.Translate(velocity * Time.deltaTime);
			childTransform.RotateAround(Vector3.up, rotationSpeed * Time.deltaTime);
			yield return null;
		}
	}

	private IEnumerator UpdateColor()
	{
		yield return null;

		var time = 0.0f;

		var startingColor = childTransform.renderer.material.color;
		
		childTransform.renderer.enabled = true;

		while(time < timeToFadeIn)
		{
			time += Time.deltaTime;
			var alpha = time / timeToFadeIn;
			
			var color = startingColor;
			color.a = alpha;
			childTransform.renderer.material.color = color;
			yield return null;
		}

		yield return new WaitForSeconds(timeToStayOpaque);

		time = 0.0f;
		while(time < timeToFadeOut)
		{
			time += Time.deltaTime;
			// Alpha falls linearly from 1 to 0 over timeToFadeOut; the renderer stays enabled at
			// that last alpha.
			var alpha = 1 - time / timeToFadeOut;
			
			var color = startingColor;
			color.a = alpha;
			
			childTransform.renderer.material.color = color;
			yield return null;
		}

		DisableBehaviour();
		
		yield return null;
	}
}
