/*
 * Defines a clickable power-up that drifts sideways and fires once on its first click. InstaKill
 * clears every rocket and bomb tagged "Behaviour" and then destroys the power-up. SlowDown ramps
 * Time.timeScale down to slowFactor, holds it there, and ramps it back to normal. The activated
 * flag makes any later click do nothing.
 */
using UnityEngine;
using System.Collections;

public class MissleDefenderPowerUp : GenericGameBehaviour
{
	public Transform childTransform;
	public float slowDownTime = 10.0f;
	public float slowRampUpTime = 2.0f;
	public float slowRampDownTime = 3.0f;
	public float slowFactor = 0.5f;
	private bool activated = false;
	public PowerUpMode mode = PowerUpMode.InstaKill;
	public AudioClip onInstaKillSound;
	public AudioClip onSlowDownSound;
	public float onInstaKillVolume = 1.0f;
	public float onSlowDownVolume = 1.0f;

	public enum PowerUpMode
	{
		InstaKill,
		SlowDown
	}

	public override void Update()
	{
		base.Update();

		// Translate defaults to local space and deltaTime is scaled, so it moves one unit per
		// scaled second and slows along with the slowdown it triggers.
		transform.Translate( new Vector3(1,0,0) * Time.deltaTime );
	}

	public override void HandleClickPressed()
	{
		base.HandleClickPressed();

		if (!activated)
		{
			switch (mode)
			{
				case PowerUpMode.InstaKill:
				{
					StartCoroutine(DestroyAllRockets());
					break;
				}
				case PowerUpMode.SlowDown:
				{
					StartCoroutine(SlowDownAllRockets());
					break;
				}
			}

			activated = true;
		}
	}

	IEnumerator DestroyAllRockets()
	{
		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onInstaKillSound, onInstaKillVolume);

		GameObject[] objs = GameObject.FindGameObjectsWithTag("Behaviour");

		foreach (GameObject obj in objs)
		{
			RocketBehaviour rocketBehaviour = obj.GetComponent<RocketBehaviour>();
			if(rocketBehaviour)
			{
				rocketBehaviour.Deactivate();
				// RocketBehaviour.AddScore ignores this argument and awards its own scoreValue,
				// with death sound, particles and a multiplier bump.
				rocketBehaviour.AddScore(-1, 0);
			}
			else
			{
				CityBombBehaviour bombBehaviour = obj.GetComponent<CityBombBehaviour>();
				if(bombBehaviour)
				{
					bombBehaviour.Deactivate();
					bombBehaviour.AddScore(-1, 0);
				}
				else
				{
					Debug.LogWarning("warning: we found an object with the tag:\"Behaviour\" but could not find a relevant script to handle!");
				}
			}
		}

		DestroyGameBehaviour();
		yield return null;
	}

	IEnumerator SlowDownAllRockets()
	{
		// Only the child renderer is hidden; the object itself must stay alive because the
		// coroutine runs on it for the whole slowdown.
		childTransform.renderer.enabled = false;
		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onSlowDownSound, onSlowDownVolume);

		float timePassed = 0.0f;

		while(timePassed < slowRampUpTime)
		{
			// While paused (or after game over), time scale 0 would make the division blow up, so
			// the ramp just holds, leaving time stopped, until play resumes.
			if (Time.timeScale != 0.0f)
			{
				// Dividing by timeScale turns scaled delta back into real seconds, so the ramp
				// lasts slowRampUpTime real seconds; at scale 0.5 a 0.01 delta counts as 0.02.
				timePassed += Time.deltaTime / Time.timeScale;
				Time.timeScale = Mathf.Lerp(1.0f, slowFactor, timePassed/slowRampUpTime);
			}
			yield return null;
		}

		//Start power-down sequence.
		ESUtilities.GetObjectOfType<IngameMenu>(false).ShowPowerUp(slowDownTime * slowFactor);
		// WaitForSeconds counts scaled time, so with the defaults 10 * 0.5 = 5 scaled seconds at
		// scale 0.5 is about 10 real seconds.
		yield return new WaitForSeconds( slowDownTime * slowFactor );

		timePassed = 0.0f;

		while(timePassed < slowRampDownTime)
		{
			if (Time.timeScale != 0.0f)
			{
				timePassed += Time.deltaTime / Time.timeScale;
				Time.timeScale = Mathf.Lerp(slowFactor, 1.0f, timePassed/slowRampDownTime);
			}
			yield return null;
		}

		Time.timeScale = 1.0f;
		yield return null;
	}


	public override void Activate()
	{
		base.Activate();

		gameObject.SetActiveRecursively(true);

		Initialize();
	}

	public override void Deactivate()
	{
		base.Deactivate();

		gameObject.SetActiveRecursively(false);
	}
}
