/*
 * Runs one clickable bomb: Initialize resets its health, starts a random detonation countdown and
 * grows the model into view. Clicking enough times scores and deactivates the bomb, which also
 * stops the countdown. If the countdown finishes first, the nearest living city is damaged and the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class CityBombBehaviour : GenericGameBehaviour 
{
	protected float timeForDetonation = 0;

	public AudioClip bombAppearSound;
	public float bombAppearVolume = 1.0f;

	public AudioClip bombDetonateSound;
	public float bombDetonateVolume = 1.0f;

	public AudioClip bombRemoveSound;
	public float bombRemoveVolume = 1.0f;

	public int clicksRequired = 1;
	public int scoreValue = 15;

	public float timeForDetonationMin = 3;
	public float timeForDetonationMax = 7;

	public int damage = 1;

	public float timeToAppear = 0.5f;

	public Transform childTransform;
	
	public float scoreMultiplier = 0.05f;

	public FloatingNumbersBehaviour floatingNumbersPrefab;

	/// <summary>
	/// Clicks still needed; set from clicksRequired on each Initialize.
	/// </summary>
	protected int health;

	// Kept once, since Deactivate can stop Appear before the bomb has grown to full size.
	private Vector3 originalScale;

	private void Awake()
	{
		originalScale = childTransform.localScale;
	}

	// Use this for initialization
	public override void Start ()
	{
		base.Start();
	}

	public override void Initialize ()
	{
		base.Initialize();

		health = clicksRequired;
		
		// Picked on each Initialize, so each bomb detonates at its own time within the min to max
		// range.
		timeForDetonation = Random.Range(timeForDetonationMin, timeForDetonationMax);		
		StartCoroutine(CountDown());
		
		StartCoroutine(Appear());
	}

	private IEnumerator CountDown()
	{
		// Deactivate's StopAllCoroutines is what keeps a cleared bomb from reaching this damage
		// step.
		yield return new WaitForSeconds(timeForDetonation);
		DamageTarget(damage);		
		var audioController = ESUtilities.GetObjectOfType<AudioController>();
		audioController.PlaySound(bombDetonateSound, bombDetonateVolume);
		Destroy(gameObject);
	}
	
	private IEnumerator Appear()
	{
		childTransform.localScale = Vector3.zero;
		
		yield return null;
		
		var audioController = ESUtilities.GetObjectOfType<AudioController>();
		audioController.PlaySound(bombAppearSound, bombAppearVolume);
		
		var time = 0.0f;
		while(time < timeToAppear)
		{
			time += Time.deltaTime;
			// SmoothStep eases the growth: halfway through timeToAppear the model is at half its
			// original scale, growing slower at the start and end.
			var newSize = Mathf.SmoothStep(0, 1, time / timeToAppear);
			
			var newScale = originalScale;
			newScale.Scale(new Vector3(newSize, newSize, newSize));
			childTransform.localScale = newScale;

			yield return null;
		}		
	}

	public override void HandleClickPressed ()
	{
		base.HandleClickPressed ();

		health--;
		// With clicksRequired 1 the first click scores; the remove sound plays on every click, not
		// only the last.
		if(health <= 0)
		{
			AddScore(scoreValue);
			Deactivate();
		}
		var audioController = ESUtilities.GetObjectOfType<AudioController>();
		audioController.PlaySound(bombRemoveSound, bombRemoveVolume);
	}

	protected virtual void DamageTarget(int damage)
	{
		// Only living CityBehaviour targets are considered, compared by squared distance; if none
		// is alive, nothing is damaged.
		var targets = GameObject.FindGameObjectsWithTag("Target");
		
		float minDistance = float.PositiveInfinity;
		GameObject targetObject = null;
		foreach(var target in targets)
		{
			var cityObject = target.GetComponent<CityBehaviour>();
			if(cityObject.IsAlive())
			{
				var distanceVector = transform.position - target.transform.position;
				var distance = distanceVector.sqrMagnitude;
				if(distance < minDistance)
				{
					targetObject = target;
					minDistance = distance;
				}
			}
		}
		
		if(targetObject)
		{
			var cityObject = targetObject.GetComponent<CityBehaviour>();
			cityObject.Damage(damage);
		}
	}

	public override void AddScore(int score, int playedID = 0)
	{
		base.AddScore(scoreValue, playedID);

		if(floatingNumbersPrefab)
		{
			// The number shows scoreValue times the multiplier as it was before this bomb raises
			// it: 15 at multiplier 2 shows 30, and then IncreaseMultiplier is called with
			// scoreMultiplier.
			var fNumbers = Instantiate(floatingNumbersPrefab, transform.position, Quaternion.Euler(0,180,0)) as FloatingNumbersBehaviour;
			fNumbers.numericalValue = (int)(scoreValue * scoreManager.GetMultiplier());
		}
		scoreManager.IncreaseMultiplier(scoreMultiplier);
	}
	
	public override void Activate()
	{
		base.Activate();
		
		// The hierarchy is re-enabled before Initialize so the coroutines it starts run on an
		// active object.
		gameObject.SetActiveRecursively(true);
		Initialize();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		// Stops both the countdown and any unfinished growth before the object is hidden.
		StopAllCoroutines();
		gameObject.SetActiveRecursively(false);
	}
}
