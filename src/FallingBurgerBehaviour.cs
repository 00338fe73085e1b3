/*
 * Drops a burger across the play area as one reusable object. Activate resets its velocity and
 * shows it. Update speeds it up along z by gravity each frame and moves it, and deactivates it
 * with a miss sound once it leaves the Area-tagged zone. Touching its player's moving plate scores
 * scoreValue for that plate's player, shows the burger on the plate and plays the hit sound.
 */
using UnityEngine;

public class FallingBurgerBehaviour : GenericGameBehaviour {


	
	protected Transform	playArea;
	protected Vector3	velocity;
	protected MovingPlateBehaviour	target;
	public int playerID = 0;

	
	public int	scoreValue	= 10;
	public Vector3	initialVelocity	= new Vector3(0,0,1);
	public float	gravity			= -1;
	
	public AudioClip onHitPlateSound;
	public float onHitPlateVolume = 1f;
	public AudioClip onMissPlateSound;
	public float onMissPlateVolume = 1f;
	protected AudioController audioController;
	
	public override void Start()	{
		base.Start();
		playArea = GameObject.FindGameObjectWithTag("Area").transform;
		
		if (!playArea)	{
			Debug.LogError("Cannot find playArea with tag: 'Area' ");
			Debug.DebugBreak();
		}
		//begin this behaviour turned off
		Deactivate();
		
		// Picks the plate whose playerID matches. With several matches the last one found wins,
		// and with none no hit can score.
		var bunTargets = ESUtilities.GetObjectsOfType<MovingPlateBehaviour>();
		foreach (var bunTarget in bunTargets){
			if (playerID == bunTarget.playerID)	target = bunTarget;
		}
		audioController = ESUtilities.GetObjectOfType<AudioController>();
		
	}
	
	public override void Initialize() {
		base.Initialize();
		velocity = initialVelocity;
	}
	
	public override void Update() {
		base.Update();
		// Gravity acts on z, not y. With initialVelocity z 1 and gravity -1, the z velocity
		// reaches 0 after one second and then turns back.
		velocity.z += gravity * Time.deltaTime;
		transform.Translate( velocity * Time.deltaTime);
		
		if (!MathHelper.IsVectorInArea(transform.position, playArea))	{
			Deactivate();
			audioController.PlaySound( onMissPlateSound, onMissPlateVolume );
		}
	}
	
	public override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);
		if (target != null)
		{	
			if (other.gameObject == target.gameObject)	{
				scoreManager.AddScore(scoreValue, target.playerID);
				var bun = other.gameObject.GetComponent<MovingPlateBehaviour>();
				bun.ShowBurger(transform.position);
				Deactivate();
				audioController.PlaySound( onHitPlateSound, onHitPlateVolume );

			}
		}
	}
	
	
	public override void Activate()
	{
		base.Activate();
		// Initialize runs before the object is enabled, so each drop starts from initialVelocity.
		Initialize();
		gameObject.SetActiveRecursively(true);
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		gameObject.SetActiveRecursively(false);
	}
}
