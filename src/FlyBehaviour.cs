/*
 * Moves a fly across the XZ plane and handles its hit, score and sound. Start caches the collider
 * radius and audio pitch, creates a reusable death-effect instance, finds the object tagged
 * "Area", calls Initialize and starts the loop timer. Initialize draws a random mode, a heading
 * toward a random point on a circle of radius targetRange, and speeds and shapes scaled by game
 * progress. Each Update moves a base position along the heading and adds the mode's sine or loop
 * offset on top. It deactivates the fly once the base position leaves outOfGameRange, then aligns
 * the model and shadow.
 */
using UnityEngine;
using System.Collections;

public class FlyBehaviour : GenericGameBehaviour {
	public enum Mode {
		normal, sineWave, loop, curve
	}

	public float targetRange;
	protected Vector3 direction = new Vector3(1, 0, 0);
	public Mode mode;
	public float velocityMin = 1, 
		velocityMax = 3,
		velocityProgressMultiplier  = 2,
		loopingRadiusMin = 1,
		loopingRadiusMax = 3,
		loopingRadiusProgressMultiplier = 1,
		loopSpeed = 1,
		timeBetweenLoopsMin = 6,
		timeBetweenLoopsMax = 8,
		timeBetweenLoopsProgressMultiplier = 0.8f,
		amplitudeMin = 0.2f,
		amplitudeMax = 0.6f,
		amplitudeProgressMultiplier = 1.2f,
		frequencyMin = 0.02f,
		frequencyMax = 0.04f,
		frequecnyProgressMultiplier = 1.2f,
		angularVelocityMin = -10,
		angularVelocityMax = 10,
		angularVelocityProgressMultiplier = 1,
		spawnRange = 10,
		outOfGameRange = 20,
		thetaOrientationOffset = 0.1f;
	public int scoreValue = 10;
	public AudioClip onHitSound;
	public float onHitVolume = 1;
	public AudioClip onDeathSound;
	public float onDeathVolume = 1;
	public AudioClip onEnterScreenSound;
	public float onEnterScreenVolume = 1;
	public FlyDeathParticleBehaviour onDeathParticle;
	private Transform screenArea;
	
	protected FlyDeathParticleBehaviour onDeathParticleInstance;

	protected Vector3 sineWaveOffset = new Vector3(0, 0, 0);
	/// <summary>
	/// Base path position without the sine or loop offsets; the transform is this plus both
	/// offsets.
	/// </summary>
	protected Vector3 position;
	protected float velocity,
		loopingRadius = 2,
		angularVelocity,
		timeBetweenLoops = 4,
		frequency = 0.5f;

	/// <summary>
	/// orientation turns local +X onto the heading and is used to rotate offsets;
	/// graphicalOrientation only drives the model and shadow.
	/// </summary>
	protected Quaternion orientation,
		graphicalOrientation;

	protected Vector3 loopOffset;

	protected float sineWaveTime;
	protected float loopingTime;
	protected bool doLoop,
		upsideDown;
	
	protected float amplitude;

	/// <summary>
	/// suppressMovement freezes the base position while a loop runs; radiusChanged defers the
	/// collider resize to the next Update.
	/// </summary>
	protected bool suppressMovement,
		radiusChanged,
		enteredScreen;

	public Transform childTransform;
	public Transform shadowTransform;
	public Vector3 shadowOffset = new Vector3(-0.15f, -0.3f, -0.25f);

	protected float colliderSizeMultiplier = 1;
	protected float originalColliderRadius = 1;
	protected float originalPitch = 1;

	public FloatingNumbersBehaviour floatingNumbersPrefab;

	public override void Start() {
		base.Start();
		this.originalColliderRadius = 1;
		// A non-sphere collider keeps the fallback radius of 1.
		SphereCollider sphereCollider = this.collider as SphereCollider;
		if (sphereCollider) {
			this.originalColliderRadius = sphereCollider.radius;
		}
		if (this.onDeathParticle) {
			this.onDeathParticleInstance = Instantiate(this.onDeathParticle, this.transform.position, this.transform.rotation) as FlyDeathParticleBehaviour;
		}

		// A scene with no object tagged "Area" makes this throw, since the search returns null.
		this.screenArea = GameObject.FindGameObjectWithTag("Area").transform;
		this.originalPitch = this.audio.pitch;
		this.Initialize();
		StartCoroutine(LoopUpdate());
	}

	public override void Initialize() {
		// Nothing is set up until started is true.
		if (!started) {
			return;
		}
		base.Initialize();
		// The position must be read before GenerateDirection, which aims from it.
		this.position = this.transform.position;
		this.SelectMode();
		this.GenerateDirection();
		this.GenerateSettings();
		// Pitch is shifted from the prefab's pitch by up to 0.2 either way on each activation.
		this.audio.pitch = this.originalPitch + UnityEngine.Random.Range(-0.2f, 0.2f);
		this.suppressMovement = false;
		this.enteredScreen = false;
	}

	public override void Update () {
		base.Update();
		this.UpdateOrientation();
		// normal mode adds no offset, so the fly goes straight.
		switch (mode) {
			case Mode.sineWave:
				UpdateSineWave();
				break;
			case Mode.loop:
				UpdateLoop();
				break;
			case Mode.curve:
				UpdateDirection();
				break;
		}


		if (!this.suppressMovement) {
			this.position += direction * velocity * Time.deltaTime;
		}

		this.transform.localPosition = this.position + this.sineWaveOffset + this.loopOffset;

		// Squared distances avoid a square root; with outOfGameRange 20, the fly leaves once its
		// base position is over 20 units from the origin.
		if (this.position.sqrMagnitude > this.outOfGameRange * this.outOfGameRange) {
			this.HandleOutOfRange();
		}

		// The new radius is applied once per SetSizeMultiplier change.
		if (radiusChanged) {
			SphereCollider sphereCollider = this.collider as SphereCollider;
			if (sphereCollider) {
				sphereCollider.radius = originalColliderRadius * colliderSizeMultiplier;
			}
			radiusChanged = false;
		}
		
		// Fires once per activation; Initialize clears enteredScreen, so a reused fly plays its
		// entry sound again.
		if (!this.enteredScreen && MathHelper.IsVectorInArea(this.transform.position, this.screenArea)) {
			this.enteredScreen = true;
			if (this.audio.clip != null) {
				this.audio.Play();
			}
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(this.onEnterScreenSound, this.onEnterScreenVolume);
		}

		this.UpdateChildTransforms();
	}

	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		if (other.gameObject.tag == "Behaviour") {
		}
	}

	/// <summary>
	/// Runs while the fly is active (Start and Activate start it) and polls every 0.1 s while not
	/// in loop mode, because mode can change on each Initialize.
	/// </summary>
	protected virtual IEnumerator LoopUpdate() {
		while (true) {
			while (this.mode == Mode.loop) {
				// A new random gap is drawn before each loop.
				timeBetweenLoops = RandomValue(timeBetweenLoopsMin, timeBetweenLoopsMax, timeBetweenLoopsProgressMultiplier, GetGameProgress());
				yield return new WaitForSeconds(timeBetweenLoops);
				upsideDown = Random.value > 0.5f;
				doLoop = true;
				// Waits for exactly one loop, 2π·radius/(loopSpeed·velocity): radius 2, loopSpeed
				// 1 and velocity 2 give about 6.28 s, the same limit UpdateLoop uses to end it.
				yield return new WaitForSeconds(2*Mathf.PI/(loopSpeed/loopingRadius*velocity));
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public override void HandleClickPressed() {
		this.HandleHit();
	}

	protected virtual void GenerateDirection() {
		// The target lies on a circle of radius targetRange about the origin; zeroing y keeps the
		// heading flat.
		Vector3 target = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
		target.Normalize();
		target *= this.targetRange;

		this.direction = target - this.position;
		this.direction.y = 0;
		this.direction.Normalize();

		graphicalOrientation = Quaternion.LookRotation(direction);
	}

	protected virtual void SelectMode() {
		float random = Random.value;
		// Each of the three modes has about a one-in-three chance; normal is never picked here.
		if (random < 0.33f) {
			this.mode = Mode.loop;	
		} else if (random < 0.66f) {
			this.mode = Mode.sineWave;
		} else {
			this.mode = Mode.curve;
		}
	}

	protected virtual void GenerateSettings() {
		float progress = GetGameProgress();
		amplitude = RandomValue(amplitudeMin, amplitudeMax, amplitudeProgressMultiplier, progress);
		loopingRadius = RandomValue(loopingRadiusMin, loopingRadiusMax, loopingRadiusProgressMultiplier, progress);
		timeBetweenLoops = RandomValue(timeBetweenLoopsMin, timeBetweenLoopsMax, timeBetweenLoopsProgressMultiplier, progress);
		frequency = RandomValue(frequencyMin, frequencyMax, frequecnyProgressMultiplier, progress);
		velocity = RandomValue(velocityMin, velocityMax, velocityProgressMultiplier, progress);
		angularVelocity = RandomValue(angularVelocityMin, angularVelocityMax, angularVelocityProgressMultiplier, progress);
	}
	protected virtual void UpdateOrientation() {
		orientation = Quaternion.FromToRotation(new Vector3(1, 0, 0), direction);
		graphicalOrientation = Quaternion.LookRotation(direction);
	}

	protected void UpdateSineWave() {
		this.sineWaveTime += Time.deltaTime;
		// frequency is in cycles per second: 0.03 gives a sway period of about 33 s. The offset
		// lies on local Z, which is sideways to the path.
		float theta = this.sineWaveTime * Mathf.PI * 2 * frequency;
		sineWaveOffset = new Vector3(0, 0, Mathf.Sin(theta) * amplitude);
		sineWaveOffset = this.orientation * sineWaveOffset;

		// Abs keeps the forward part non-negative, so the model swings from side to side and never
		// faces back; thetaOrientationOffset puts the swing slightly ahead of the position.
		Vector3 graphicalUpdate = new Vector3(Mathf.Abs(Mathf.Sin(theta + thetaOrientationOffset)), 0, Mathf.Cos(theta + thetaOrientationOffset));
		graphicalUpdate = this.orientation * graphicalUpdate;
		graphicalOrientation = Quaternion.LookRotation(graphicalUpdate);

	}

	protected virtual void UpdateLoop() {
		if (doLoop) {
			suppressMovement = true;
			loopingTime += Time.deltaTime;
			// The angular rate is loopSpeed·velocity/radius, so the loop is flown at
			// loopSpeed·velocity units per second.
			float theta = loopingTime * (loopSpeed/loopingRadius) * velocity;

			// At theta 0 the offset is zero, so a loop starts and ends at the current position
			// without a jump; at theta π it reaches 2·radius to the side, mirrored when
			// upsideDown.
			loopOffset = new Vector3(Mathf.Sin(theta), 0, Mathf.Cos(theta)) * loopingRadius + new Vector3(0, 0, -loopingRadius);
			if (this.upsideDown) {
				loopOffset.z = -loopOffset.z;
			}
			loopOffset = this.orientation * loopOffset;

			// This is the tangent of the loop offset, so the model faces along the circle.
			Vector3 graphicalUpdate = new Vector3(Mathf.Cos(theta), 0, -Mathf.Sin(theta));
			if (this.upsideDown) {
				graphicalUpdate.z = -graphicalUpdate.z;
			}
			graphicalOrientation = Quaternion.LookRotation(graphicalUpdate) * orientation;

			// After one full turn the loop ends and forward movement resumes.
			if (loopingTime >= 2*Mathf.PI/(loopSpeed/loopingRadius *velocity)) {
				this.doLoop = false;
				this.suppressMovement = false;
				this.loopingTime = 0;
			}
		}
	}

	protected virtual void UpdateDirection() {
		// angularVelocity is in degrees per second about Y: 10 turns a full circle in 36 s.
		Quaternion change = Quaternion.AngleAxis(angularVelocity * Time.deltaTime, new Vector3(0, 1f, 0));
		direction = change * direction;
		graphicalOrientation = Quaternion.LookRotation(direction);
	}

	// returns a random value that varies from randomized min, max to randomized min*scale, max*scale
	protected virtual float RandomValue(float min, float max, float scale, float interpolationFactor) {
		// Example: min 1, max 3, scale 2 and progress 0.5, with draws 2 and 2.5, give Lerp(2, 5,
		// 0.5) = 3.5.
		return Mathf.Lerp(Random.Range(min, max), Random.Range(min, max) * scale, interpolationFactor);
	}

	public virtual void HandleHit() {
		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onDeathSound, onDeathVolume);
		if (this.onDeathParticle) {
			// The single death-effect instance is played and then moved under the fly.
			this.onDeathParticleInstance.PlayEffects();
			this.onDeathParticleInstance.transform.position = this.transform.position + new Vector3(0, -0.1f, 0);
		}
		// The score popup is turned 180° about Y.
		FloatingNumbersBehaviour a = Instantiate(floatingNumbersPrefab, this.transform.position, Quaternion.Euler(0, 180, 0)) as FloatingNumbersBehaviour;
		a.numericalValue = this.scoreValue;
		this.AddScore(this.scoreValue);
		this.Deactivate();
	}

	public virtual void HandleOutOfRange() {
		this.Deactivate();
	}

	public virtual void UpdateChildTransforms() {
		this.childTransform.rotation = graphicalOrientation;
		this.shadowTransform.position = this.transform.position + this.shadowOffset;
		this.shadowTransform.rotation = graphicalOrientation;
	}

	public virtual void SetSizeMultiplier(float multiplier) {
		// A repeated call with the same value does not flag a resize.
		if (multiplier != this.colliderSizeMultiplier) {
			this.colliderSizeMultiplier = multiplier;
			this.radiusChanged = true;
		}
	}	

	public override void OnGameOver() {
		this.audio.Stop();
	}

	public override void Activate() {
		base.Activate();
		// The object is activated before Initialize so that the pitch and audio changes apply to a
		// live object.
		this.gameObject.SetActiveRecursively(true);
		this.Initialize();
		this.audio.Play();
		// Deactivating stopped the loop timer; a fly that has not started yet gets it from Start.
		if (started) {
			StartCoroutine(LoopUpdate());
		}
	}

	public override void Deactivate() {
		base.Deactivate();
		this.gameObject.SetActiveRecursively(false);
		this.audio.Stop();
	}

	/// <summary>
	/// The fly still counts as active while its death effect plays.
	/// </summary>
	public override bool IsActive() {
		bool particlePlaying = false;
		if (this.onDeathParticleInstance) {
			particlePlaying = this.onDeathParticleInstance.playing;
		}
		return (base.IsActive() || particlePlaying);
	}
}
