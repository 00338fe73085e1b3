/*
 * Moves one reusable rocket from a random heading toward a living target city, damaging that city
 * on arrival or awarding score once it has been clicked enough times. Start finds the tagged play
 * area, creates a single death-particle instance and calls Initialize; Activate calls Initialize
 * again on each reuse. Update runs the target, direction, position and sound steps in that order
 * while the behaviour is active. IsActive stays true after Deactivate for as long as the death
 * particle is playing.
 */
using UnityEngine;

public class RocketBehaviour : GenericGameBehaviour
{
	protected float slerpTime;
	protected GameObject[] cities;
	protected int currentCityIndex;
	protected Vector3 finalTarget;
	protected bool enteredScreen = false;
	protected Transform gameplayArea;
	protected AnimatedTexture[] textures;
	protected int health;
	protected float originalPitch;

	public float velocityBeginGame = 2.0f;
	public float velocityEndGame = 8.0f;
	/// <summary>
	/// Replaced in Initialize by a value between velocityBeginGame and velocityEndGame; with the
	/// defaults, game progress 0.5 gives 5.
	/// </summary>
	private float velocity = 4.0f;
	public float rotationSpeed = 4.0f;
	public int scoreValue = 10;
	public float scoreMultiplier = 0.05f;
	public int clicksRequired = 1;
	public int damage;
	public Transform childTransform;
	public FlyDeathParticleBehaviour onDeathParticle;
	protected FlyDeathParticleBehaviour onDeathParticleInstance;
	public AudioClip onDeathSound;
	public AudioClip onHitSound;
	public AudioClip onEnterScreenSound;
	public AudioClip onBiteSound;
	public FloatingNumbersBehaviour floatingNumbersPrefab;
	protected Quaternion startOrientation;
	protected Quaternion targetOrientation;
	protected Vector3 position;
	protected Vector3 direction;
	protected Vector3 target;

	public float onDeathVolume = 1.0f;
	public float onHitVolume = 0.5f;
	public float onEnterScreenVolume = 1.0f;
	public float onBiteVolume = 1.0f;
	public float pitchRandomisation = 0.1f;
	/// <summary>
	/// MissileDefenderWaveMP overwrites this on spawn, which decides which tagged objects this
	/// rocket can attack.
	/// </summary>
	public string targetName = "Target";

	public override void Start()
	{
		base.Start();

		GameObject area = GameObject.FindGameObjectWithTag("Area");
		gameplayArea = area.transform;

		onDeathParticleInstance = Instantiate(onDeathParticle, transform.position, transform.rotation) as FlyDeathParticleBehaviour;

		originalPitch = audio.pitch;
		Initialize();
	}

	public override void Initialize()
	{
		// Until started is set, all setup is skipped, so cities, target, textures and health keep
		// whatever values they already had.
		if(started)
		{
			// Grab the cities from the scene
			cities = GameObject.FindGameObjectsWithTag(targetName);

			base.Initialize();

			FindFinalTarget();

			position = this.transform.localPosition;
			// Random first heading with x in [-1, 1] and z in [-1, 0]; UpdateDirection blends away
			// from it within 1/rotationSpeed seconds, 0.25 s with the default of 4.
			startOrientation = Quaternion.LookRotation( new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(0, -1.0f)).normalized );

			direction = target - this.position;
			direction.Normalize();

			targetOrientation = Quaternion.LookRotation(direction);
			slerpTime = 0.0f;

			//Lerp between the starting and target velocity
			velocity = Mathf.Lerp(velocityBeginGame, velocityEndGame, GetGameProgress());

			// Each use varies the pitch around the one it started with.
			audio.pitch = originalPitch + Random.Range(-pitchRandomisation, pitchRandomisation);

			textures = childTransform.GetComponentsInChildren<AnimatedTexture>();

			// With the default of 1, the first click kills the rocket.
			health = clicksRequired;
		}
	}

	public override void Update()
	{
		if(!behaviourActive)
		{
			return;
		}

		base.Update();

		// Order matters: direction is aimed at the target just set, and position moves along the
		// rotation UpdateDirection just applied.
		UpdateTarget();
		UpdateDirection();
		UpdatePosition();
		UpdateSound();
	}

	protected virtual void UpdateTarget()
	{
		target = finalTarget;
	}

	protected virtual void UpdateDirection()
	{
		// Get the base direction
		direction = target - this.position;
		direction.Normalize();
		Quaternion to = Quaternion.LookRotation(direction);

		// Interpolate between the starting and target direction
		slerpTime += Time.deltaTime * rotationSpeed;
		// Clamped so both slerps settle at 1, after which the rocket faces the current target
		// directly.
		slerpTime = Mathf.Clamp(slerpTime, 0.0f, 1.0f);
		Quaternion beginOrientation = Quaternion.Slerp(startOrientation, targetOrientation, slerpTime);

		// Two-stage blend: the first slerp goes from the random start toward the initial target
		// heading, the second from that toward the current heading, both driven by the same
		// slerpTime.
		this.transform.rotation = Quaternion.Slerp(beginOrientation, to, slerpTime);

		// Play animation based on direction we're pointing at
		if (direction.x > 0.0f)
		{
			// Flip the UV's to mirror the texture
			foreach(AnimatedTexture textureAnim in textures)
			{
				textureAnim.SetUFlipped(true);
			}
			// A heading with positive x mirrors the textures and turns the child +45° about y;
			// otherwise -45° unmirrored, so the sprite faces its side of travel.
			this.childTransform.localRotation = Quaternion.Euler(0.0f, 45.0f, 0.0f);
		}
		else
		{
			this.childTransform.localRotation = Quaternion.Euler(0.0f, -45.0f, 0.0f);
			foreach(AnimatedTexture textureAnim in textures)
			{
				textureAnim.SetUFlipped(false);
			}
		}
	}

	protected virtual void UpdatePosition()
	{
		// Increase his z position
		Vector3 velocityVector = new Vector3(0, 0, 1);
		// Rotates local forward into the rocket's current heading, so it flies where
		// UpdateDirection pointed it.
		velocityVector = transform.localRotation * velocityVector;

		position += velocityVector * velocity * Time.deltaTime;
		this.transform.localPosition = position;

		// Arrival means within 0.1 units of finalTarget; squared distance avoids a square root.
		if((finalTarget - position).sqrMagnitude < 0.01f)
		{
			// Damage goes to cities[currentCityIndex], the city FindFinalTarget chose at
			// initialization.
			DamageTarget(damage);
			Deactivate();
		}
	}

	public void UpdateSound()
	{
		// The entry sound plays only the first time the world position falls inside the play area;
		// Initialize does not clear enteredScreen.
		if (!enteredScreen && MathHelper.IsVectorInArea(transform.position, gameplayArea))
		{
			audio.Play();
			enteredScreen = true;
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onEnterScreenSound, onEnterScreenVolume);
		}

		// Checked every frame, so the rocket's audio stays stopped once the game is over.
		if (gameController && gameController.IsGameOver( false ))
		{
			audio.Stop();
		}
	}

	protected virtual void FindFinalTarget()
	{
		// Go through our remaining cities at random, check for one that is alive
		currentCityIndex = Random.Range(0, cities.Length);

		// Walks the array circularly from a random index: with 3 cities starting at 2 it checks 2,
		// 0, 1 and, if none is alive, takes the last one checked. With no cities the loop does not
		// run and finalTarget keeps its previous value.
		for (int i = 0; i < cities.Length; ++i)
		{
			GameObject city = cities[currentCityIndex];
			CityBehaviour cityBehaviour = city.GetComponent<CityBehaviour>();

			// Check whether we're alive, if so we're done. Alternatively, this is the only city left
			if (cityBehaviour.IsAlive() || i == cities.Length - 1)
			{
				finalTarget = city.transform.position;
				break;
			}

			// We did not find an alive city this round, increment to next
			currentCityIndex = (currentCityIndex + 1) % cities.Length;
		}
	}

	protected virtual void DamageTarget(int damage)
	{
		GameObject city = cities[currentCityIndex];
		CityBehaviour cityBehaviour = city.GetComponent<CityBehaviour>();

		// Damage the city we've picked
		cityBehaviour.Damage(damage);

		// Play sounds
		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onBiteSound, onBiteVolume);
	}

	public override void HandleClickPressed()
	{
		// Decrease health
		health--;

		// We've collected
		if(health <= 0)
		{
			AddScore(scoreValue, 0);
			Deactivate();
		}
		else
		{
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onHitSound, onHitVolume);
		}
	}

	public override void OnGameOver()
	{
		audio.Stop();
	}

	public override void AddScore(int score, int playedID)
	{
		// Uses scoreValue instead of the score argument, so callers passing any value, such as -1,
		// still award the full score.
		base.AddScore(scoreValue, playedID);

		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onDeathSound, onDeathVolume);
		onDeathParticleInstance.PlayEffects();
		onDeathParticleInstance.transform.position = transform.position + new Vector3(0.0f, -0.1f, 0.0f);

		if (floatingNumbersPrefab)
		{
			FloatingNumbersBehaviour floatNumbers = Instantiate(floatingNumbersPrefab, transform.position, Quaternion.Euler(0.0f, 180.0f, 0.0f)) as FloatingNumbersBehaviour;
			// The shown number uses the multiplier before this kill raises it; 10 at multiplier
			// 1.5 shows 15.
			floatNumbers.numericalValue = (int)(scoreValue * scoreManager.GetMultiplier());
		}

		// Increase multiplier for the combo
		scoreManager.IncreaseMultiplier(scoreMultiplier);
	}

	public override void DestroyGameBehaviour()
	{
		base.DestroyGameBehaviour();
	}

	public override void Activate()
	{
		base.Activate();

		gameObject.SetActiveRecursively(true);

		// Initialize
		Initialize();

		// Starts the rocket's own audio on each reuse; Deactivate stops it.
		audio.Play();
	}

	public override void Deactivate()
	{
		base.Deactivate();

		gameObject.active = false;
		childTransform.gameObject.SetActiveRecursively(false);

		if (onDeathParticleInstance != null)
		{
			// The death particle is a separate instantiated object, so it is switched on here and
			// can keep playing after the rocket is hidden.
			onDeathParticleInstance.gameObject.active = true;
		}

		audio.Stop();
	}

	public override bool IsActive()
	{
		bool shootParticleActive = false;
		if (onDeathParticleInstance)
		{
			shootParticleActive = onDeathParticleInstance.playing;
		}

		return base.IsActive() || shootParticleActive;
	}
}
