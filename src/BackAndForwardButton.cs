/*
 * Turns a node-moving menu button into a toggle. Each arrival reverses the move vector so the next
 * click goes back, and flips showingGrill. Blink flashes the two button renderers in opposite
 * phase for one second, then keeps blinking set for two more seconds. While blinking is set,
 * presses only play their sounds and skip the base press handling.
 */
using UnityEngine;
using System.Collections;

public class BackAndForwardButton : MoveNodeOnClickButton 
{
	
	public bool blinking = false;
	public bool showingGrill = true;
	
	override public void OnArrive()
	{
		base.OnArrive();
		
		// Negating before CalculateBeginAndEnd makes the new endPoint the position the node has
		// just left, since base.OnArrive already snapped the node to the old endPoint.
		distanceToMove = -distanceToMove;
		
		CalculateBeginAndEnd();
		
		showingGrill = !showingGrill;
	}
	
	public void Blink()
	{
		// Blinking only happens in the grill-showing state, which flips on every arrival.
		if(showingGrill)
		{
			StartCoroutine(BlinkCo());
		}
	}
	
	protected IEnumerator BlinkCo()
	{
		blinking = true;
		buttonUp.renderer.enabled = true;
		buttonDown.renderer.enabled = true;
		
		Color colorUp = buttonUp.renderer.material.color;
		Color colorDown = buttonDown.renderer.material.color;
		
		float time = 0.0f;
		float blinkTime = 1.0f;
		float frequency = 2.0f;
		while(time < blinkTime)
		{
			time += Time.deltaTime;
			
			// A cosine at 2 Hz gives two full cycles in the one-second loop: the up button's alpha
			// starts near 1, hits 0 at 0.25 s and returns to 1 at 0.5 s, while the down button
			// always has the complementary alpha.
			float transparency = Mathf.Cos(time * frequency * Mathf.PI * 2) * 0.5f + 0.5f;
			
			colorUp.a = transparency;
			buttonUp.renderer.material.color = colorUp;
			colorDown.a = 1 - transparency;
			buttonDown.renderer.material.color = colorDown;

			yield return null;
		}
		
		colorUp.a = 1;
		buttonUp.renderer.material.color = colorUp;
		colorDown.a = 1;
		buttonDown.renderer.material.color = colorDown;
		
		// Both alphas are restored to 1 first; the extra two seconds keep presses sound-only after
		// the visible flashing ends.
		yield return new WaitForSeconds(2.0f);
		blinking = false;
	}
	
	override public void OnButtonDown()
	{
		if(blinking)
		{
			PlayOnButtonDownSound();
		}
		else
		{
			base.OnButtonDown();
		}
	}
	
	override public void OnButtonUp()
	{
		if(blinking)
		{
			PlayOnButtonUpSound();
		}
		else
		{
			base.OnButtonUp();
		}
	}
}
