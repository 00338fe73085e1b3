/*
 * Moves a plate back and forth between point1 and point2 with eased motion while the game has
 * started. Whenever ShowBurger is called, it briefly shows a burger on the plate with a fade and a
 * poof effect. The burger starts fully transparent.
 */
using UnityEngine;
using System.Collections;

public class MovingPlateBehaviour : GenericGameBehaviour
{


	public Transform point1;
	public Transform point2;
	
	public float velocity = 5;
	
	private bool oneWay = true;
	private float process;
	private float invDistance;
	public int playerID = 0;
	
	public Transform burger;
	public float timeToFadeIn;
	public float timeToStayOpaque;
	public float timeToFadeOut;
	protected SwatEffectBehaviour poofEffect;
	
	public override void Start()	{
		base.Start();
		var color = burger.renderer.material.color;
		color.a = 0;
		burger.renderer.material.color = color;
		
		// Computed once, so each leg takes distance divided by velocity: 10 units at velocity 5
		// takes 2 seconds.
		invDistance = 1.0f / (point2.position - point1.position).magnitude;
		
		poofEffect = GetComponentInChildren<SwatEffectBehaviour>();
	}
	
	public override void Update()	{
		base.Update();
		if (gameController.gameStarted)
		{
			process		+= velocity * invDistance * Time.deltaTime;
			if (process >= 1.0f)	{
				// Keeps the overshoot instead of resetting to 0, then reverses direction for the
				// next leg.
				process--;
				oneWay = !oneWay;
			}
			
			// Smoothstep eases the motion in and out at each end point.
			var factor	= MathHelper.Smoothstep(0,1,process);
			
			if (oneWay)
			{
				transform.position =  Vector3.Lerp(point1.transform.position, point2.transform.position, factor);
			}
			else
			{
				transform.position =  Vector3.Lerp(point2.transform.position, point1.transform.position, factor);
			}
		}
	}
	
	public void ShowBurger(Vector3 position)	{
		// Stops an earlier fade so a new hit restarts the burger from fade-in.
		StopAllCoroutines();
		
		// Places the burger 1 unit above the hit point.
		burger.position = position + new Vector3(0,1,0);
		StartCoroutine(ShowBurgerRoutine());
		
		poofEffect.Enable(position);
	}
	
	/// <summary>
	/// Raises alpha linearly over timeToFadeIn, holds it at 1 for timeToStayOpaque, then lowers it
	/// linearly over timeToFadeOut.
	/// </summary>
	IEnumerator ShowBurgerRoutine()	{
		var time = 0.0f;
		var startingColor = burger.renderer.material.color;
		var color = startingColor;
		while (time < timeToFadeIn)	{
			time += Time.deltaTime;
			var alpha = time / timeToFadeIn;
			color.a = alpha;
			burger.renderer.material.color = color;
			yield return null;
		}
		
		color.a = 1;
		burger.renderer.material.color = color;
		yield return new WaitForSeconds(timeToStayOpaque);
		time = 0;
		
		while (time < timeToFadeOut)	{
			time += Time.deltaTime;
			var alpha = 1 - (time / timeToFadeOut);
			color.a = alpha;
			burger.renderer.material.color = color;
			yield return null;
		}
	}
}
