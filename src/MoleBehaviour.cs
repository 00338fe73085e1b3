/*
 * Runs a pooled, clickable target: each activation fades a bubble in and out while, after
 * flySpawnDelay, a fly appears, grows, holds and shrinks, then deactivates itself unhit. Clicks
 * reduce health; at zero the target deactivates, awards scoreValue to playerID, replays a death
 * particle created once in Start and spawns floating numbers. Activate re-enables the object and
 * calls Initialize, which starts both coroutines; Deactivate stops them and disables the object.
 * IsActive stays true while the death particle plays, so spawners don't reuse the instance too
 * early.
 */
using UnityEngine;
using System.Collections;

public class MoleBehaviour : GenericGameBehaviour 
{
	/// <summary>
	/// Fly scale captured in Start; every grow and shrink frame multiplies by it, so startSize and
	/// maxSize are factors of the prefab scale.
	/// </summary>
	private Vector3 originalSize;
	/// <summary>
	/// Base for the random pitch offset, so repeated activations don't drift further from the
	/// prefab pitch.
	/// </summary>
	private float originalPitch;
	
	public AudioClip onAppearSound;
	public AudioClip onHitSound;
	public AudioClip onBubbleSound;
	
	public Transform bubbleTransform;
	public Transform flyTransform;
	public FloatingNumbersBehaviour floatingNumbersPrefab;
	public FlyDeathParticleBehaviour flyDeathParticle;
	
	/// <summary>
	/// One effect instance per target, moved to the target's position on each kill instead of
	/// instantiated per kill.
	/// </summary>
	protected FlyDeathParticleBehaviour cachedFlyDeathParticle;
	
	public int playerID = 0;
	
	public Color color;
	
	public float bubbleFadeInTime = 1.0f;
	public float bubbleFadeOutTime = 1.0f;
	public float flySpawnDelay = 2.0f;
	
	public float timeToGrow = 1.0f;
	public float timeToStay = 1.0f;
	public float timeToShrink = 1.0f;
	
	public Vector3 startSize = new Vector3(0.5f,0.5f,0.5f);
	public Vector3 maxSize = new Vector3(1.0f,1.0f,1.0f);
	
	public int scoreValue = 10;
	public int clicksRequired = 1;
	/// <summary>
	/// Reset to clicksRequired on every Initialize, so a pooled instance starts each appearance at
	/// full health.
	/// </summary>
	protected int health;
	
	public float onAppearVolume = 1.0f;
	public float onHitVolume = 1.0f;
	public float onBubbleVolume = 1.0f;
	
	public override void Start()
	{
		base.Start();
		
		originalSize = flyTransform.localScale;
		originalPitch = audio.pitch;
		
		// Instantiate with a position and rotation creates an unparented object, so disabling this
		// target's hierarchy in Deactivate does not hide the effect.
		cachedFlyDeathParticle = Instantiate(flyDeathParticle,transform.position,transform.rotation) as FlyDeathParticleBehaviour;
		
		flyTransform.renderer.material.color = color;

		Initialize();
	}
	
	public override void Initialize()
	{
		// Does nothing unless started is true; Start calls this after base.Start(), and Activate
		// calls it again on each reuse.
		if (started == true)
		{	
			base.Initialize();
			
			health = clicksRequired;
		
			// Fly is hidden and unclickable during the bubble phase; UpdateSize turns both back on
			// after flySpawnDelay.
			flyTransform.renderer.enabled = false;
			collider.enabled = false;
			
			// Both coroutines run side by side and both end when Deactivate calls
			// StopAllCoroutines.
			StartCoroutine(SpawnBubbles());
			StartCoroutine(UpdateSize());

			// Nudges pitch by up to 0.1 from the prefab's pitch each activation.
			audio.pitch = originalPitch + Random.Range(-0.1f,0.1f);
		}
	}
	
	IEnumerator SpawnBubbles()
	{
		audio.PlayOneShot(onBubbleSound,onBubbleVolume);
		
		float currentTime = 0.0f;
		
		while (currentTime < bubbleFadeInTime)
		{
			currentTime += Time.deltaTime;
			
			Color color = bubbleTransform.renderer.material.color;
			
			// The last frame can push currentTime past the fade time; SmoothStep clamps t to 1, so
			// alpha ends exactly at full. At t = 0.5 alpha is 0.5.
			color.a = Mathf.SmoothStep(0.0f,1.0f,currentTime / bubbleFadeInTime);
			
			bubbleTransform.renderer.material.color = color;
			
			yield return null;
		}
		
		currentTime = 0;
		
		while (currentTime < bubbleFadeOutTime)
		{
			currentTime += Time.deltaTime;
			
			Color color = bubbleTransform.renderer.material.color;
			
			color.a = Mathf.SmoothStep(1.0f,0.0f,currentTime / bubbleFadeOutTime);
			
			bubbleTransform.renderer.material.color = color;
			
			yield return null;
		}
	}
	
	IEnumerator UpdateSize()
	{
		// Timed from activation, independent of how far the bubble fade has progressed.
		yield return new WaitForSeconds(flySpawnDelay);
		
		float currentTime = 0.0f;
		flyTransform.renderer.enabled = true;
		collider.enabled = true;
		
		audio.PlayOneShot(onAppearSound,onAppearVolume);
		
		while (currentTime < timeToGrow)
		{
			currentTime += Time.deltaTime;
			Vector3 scale = flyTransform.localScale;
			scale.x = Mathf.SmoothStep(startSize.x,maxSize.x,currentTime / timeToGrow);
			// Y is fixed at 1 before scaling, so height stays at originalSize.y; with startSize.x
			// 0.5 and originalSize (2,3,2), x starts near 1 while y is 3.
			scale.y = 1.0f;
			scale.z = Mathf.SmoothStep(startSize.z,maxSize.z,currentTime / timeToGrow);
			scale.Scale(originalSize);
			flyTransform.localScale = scale;
		
			yield return null;
		}
		
		yield return new WaitForSeconds(timeToStay);
		
		currentTime = 0.0f;
		while (currentTime < timeToShrink)
		{
			currentTime += Time.deltaTime;
			Vector3 scale = flyTransform.localScale;
			scale.x = Mathf.SmoothStep(maxSize.x,startSize.x,currentTime / timeToShrink);
			scale.y = 1.0f;
			scale.z = Mathf.SmoothStep(maxSize.z,startSize.z,currentTime / timeToShrink);
			scale.Scale(originalSize);
			flyTransform.localScale = scale;
		
			yield return null;
		}
		
		// Ending by timeout deactivates without awarding score.
		Deactivate();
	}
	
	public override void HandleClickPressed()
	{
		ESUtilities.GetObjectOfType<AudioController>().PlaySound(onHitSound,onHitVolume);
		
		health--;
		
		// Health below zero is possible only if clicks arrive before deactivation; the check still
		// fires once per kill because Deactivate disables the collider.
		if (health <= 0)
		{
			// The particle is a separate object, so it still plays after this target is disabled.
			Deactivate();
			AddScore(scoreValue,playerID);
			cachedFlyDeathParticle.transform.position = transform.position;
			cachedFlyDeathParticle.PlayEffects();
		
			FloatingNumbersBehaviour floatingNumbers = Instantiate(floatingNumbersPrefab,transform.position,Quaternion.Euler(0.0f,180.0f,0.0f)) as FloatingNumbersBehaviour;
			floatingNumbers.numericalValue = scoreValue;
		}
	}
	
	public override void DestroyGameBehaviour()
	{
		base.DestroyGameBehaviour();
	}
	
	public override void Activate()
	{
		base.Activate();
		
		// Children disabled by Deactivate must be active again before Initialize, since Unity
		// cannot start coroutines on an inactive object.
		gameObject.SetActiveRecursively(true);
		
		Initialize();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		// Stopping coroutines first keeps a reused instance from resuming the previous
		// appearance's timeline.
		StopAllCoroutines();
		gameObject.SetActiveRecursively(false);
	}
	
	public override bool IsActive()
	{
		bool isFlyDeathEffectPlaying = false;
		
		// Unity object truth test, false if the effect was never created or has been destroyed.
		if (cachedFlyDeathParticle)
		{
			isFlyDeathEffectPlaying = cachedFlyDeathParticle.playing;
		}
		
		return (base.IsActive() || isFlyDeathEffectPlaying);
	}
}
