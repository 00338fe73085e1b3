/*
 * A grid block that passes ball hits to a registered grid callback instead of reacting itself,
 * slides smoothly between cell positions, and can blink or fade out. The grid sets its start
 * position and registers the callback when it creates the block, and HandleHit throws if no
 * callback was registered. FadeOutAndDestroy waits for a running blink to end before fading.
 */
using UnityEngine;
using System.Collections;

// Implements base functionality for moving and destroying a block
public class MultiplayerBlock : BrickBreakerBrickBehaviour
{
	public int x;
	public int y;
	
	protected MultiplayerGrid.BlockHitCallback callback;
	
	protected Vector3 startingPosition;
	
	protected Vector3 targetPosition;
	
	protected bool moving;
	
	public float timeToMove = 0.5f;
	
	protected float progress;
	
	public bool blinking;
	
	public void RegisterCallback(MultiplayerGrid.BlockHitCallback callback)
	{
		this.callback = callback;
	}
	
	public override void HandleHit(Vector3 impactDirection)
	{
		callback(this,impactDirection);
	}
	
	public virtual void SetStartingPosition(Vector3 position)
	{
		// Setting progress to 1 places the block at once, with no slide.
		transform.localPosition = startingPosition = targetPosition = position;
		progress = 1;
	}
	
	public virtual void MoveToPosition(Vector3 position)
	{
		startingPosition = transform.localPosition;
		targetPosition = position;
		// Because the slide restarts from the current local position, a move issued mid-slide
		// continues from wherever the block is.
		progress = 0;
	}
	
	public override void Update()
	{
		base.Update();
		
		if(progress < 1)
		{
			// With timeToMove 0.5, progress reaches 1 after half a second, and Smootherstep eases
			// the start and end of the slide.
			progress += Time.deltaTime/timeToMove; 
			float t = MathHelper.Smootherstep(0,1,progress);
			transform.localPosition = Vector3.Lerp(startingPosition,targetPosition,t);
		}
		else
		{
			transform.localPosition = targetPosition;
		}
	}
	
	
	public virtual void FadeOutAndDestroy()
	{
		StartCoroutine(FadeOutAndDestroyCo());
	}
	
	public IEnumerator FadeOutAndDestroyCo()
	{
		// First wait until blinking has finished
		while(blinking)
		{
			yield return null;
		}
		
		// Then fadeout and destroy
		float time = 0;
		float fadeOutTime = .5f;
		while(time < fadeOutTime)
		{
			time += Time.deltaTime;
			Color color = childTransform.renderer.material.color;
			color.a = 1 - time/fadeOutTime;
			childTransform.renderer.material.color = color;
			yield return null;
		}
		Destroy(gameObject);
	}
	
	public virtual void Blink()
	{
		StartCoroutine(BlinkCo());
	}
	
	public IEnumerator BlinkCo()
	{
		blinking = true;
		float time = 0;
		float blinkTime = 2;
		float frequency = 4;
		while(time < blinkTime)
		{
			time += Time.deltaTime;
			// Alpha cycles between 1 and 0 four times a second for two seconds, and blinking stays
			// true until the loop ends.
			float transparency = Mathf.Cos(time*frequency*Mathf.PI*2)*0.5f+0.5f;
			Color color = childTransform.renderer.material.color;
			color.a = transparency;
			childTransform.renderer.material.color = color;
			yield return null;
		}
		blinking = false;
	}
}
