using UnityEngine;
using System.Collections;
///<summary>
///class responsible for handling the BrickBreaker prefabs' logic
///</summary>
public class BrickBreakerBrickBehaviour : MonoBehaviour
{
	public int health = 1; //how much damage does this brick can endure before destroying it?
	public int score = 10;
	private int currentHealth;
	
	public float powerUpPercentage; //the percentage of chance of spawning a powerUp
	public Transform[] powerUps; //the power ups to spawn
	
	public FloatingNumbersBehaviour floatingNumbersPrefab; //the score number that will apear flying from the brick
	
	/// <summary>
	/// This is reset every Update so a brick takes at most one hit per frame.
	/// </summary>
	private bool handledCollisionThisFrame = false;
	private float waitPerX = 0.1f;
	private float waitPerY = 0.05f;
	
	public Transform childTransform; //the concrete, hits recieved graphical interface representation
	public Transform shadowTransform; //the shadow graphical interface representation
	public Vector3 offsetShadow = new Vector3(0.1108872f, 0.0f, -0.1188837f);
	public bool destroyed = false;
	protected bool toBeDeactivated = false; //marker to be deactivated in LateUpdate
	public FlyDeathParticleBehaviour particle;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start()
	{
		currentHealth = health;
		childTransform.renderer.enabled = false;
		if(shadowTransform)
		{
			shadowTransform.renderer.enabled = false;
			shadowTransform.position = transform.position + offsetShadow;
		}
		if(particle)
		{
			// The particle is moved to the brick's parent so it keeps playing after this brick is
			// deactivated.
			particle.transform.parent = transform.parent;
			particle.transform.position = transform.position + new Vector3(0, -.5f, 0);
		}
		StartCoroutine(Spawn());
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update()
	{

		handledCollisionThisFrame = false;
	}
	
	/// <summary>
	/// Lates the update.
	/// </summary>
	public virtual void LateUpdate()
	{
		if(toBeDeactivated)
		{
			Deactivate();
		}
	}
	
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	public virtual void OnCollisionEnter(Collision collision)
	{
		HandleCollision(collision.collider);
	}
	
	/// <summary>
	/// Raises the collider stay event.
	/// </summary>
	/// <param name='collision'>
	/// Collider.
	/// </param>
	public virtual void OnCollisionStay(Collision collision)
	{
		Debug.LogWarning("warning: collision stay!");
	}

	/// <summary>
	/// Raises the collider enter event.
	/// </summary>
	/// <param name='other'>
	/// Other colider.
	/// </param>
	public virtual void OnTriggerEnter(Collider other)
	{
		HandleCollision(other);
	}
	
	/// <summary>
	/// Handles the colision.
	/// </summary>
	/// <param name='other'>
	/// Other collider.
	/// </param>
	public virtual void HandleCollision(Collider other)
	{
		if(!handledCollisionThisFrame)
		{
			if(other.gameObject.tag == "GameplayElement" )
			{

			}
		}
		else
		{
			Debug.LogWarning("warning: called in same frame!");
		}
	}
	
	/// <summary>
	/// Handles the hit. eg.: when if got collision from a ball
	/// </summary>
	/// <param name='impactDirection'>
	/// Impact direction.
	/// </param>
	public virtual void HandleHit(Vector3 impactDirection)
	{
		handledCollisionThisFrame = true;
		currentHealth--;
		
		Color color = gameObject.renderer.material.color;
		// Alpha fades in proportion to the health left. For example, with health 3, after one hit
		// it is 2/3.
		color.a = (float)currentHealth / (float)health;
		gameObject.renderer.material.color = color;
		if(currentHealth <= 0)
		{
			// Once health is 0 or below, each further hit in the same frame before LateUpdate adds
			// the score again.
			toBeDeactivated = true;//if near its death, mark it to die in LateUpdate (or we might run into synchronization problems of objects being deactivated and others still querying around)
			ScoreManager scoreManager = ESUtilities.GetObjectOfType<ScoreManager>();
			scoreManager.AddScore(score);
			// powerUpPercentage is compared to Random.value in [0,1], so it is a fraction: 0.2
			// means 20%, not 20.
			if(Random.value <= powerUpPercentage && powerUps.Length > 0)
			{
				int idx = Random.Range(0, powerUps.Length);
				Instantiate(powerUps[idx], transform.position, Quaternion.identity);
			}
			if(floatingNumbersPrefab != null)
			{
				FloatingNumbersBehaviour obj = Instantiate(floatingNumbersPrefab, transform.position, Quaternion.Euler(0, 180, 0)) as FloatingNumbersBehaviour;
				// The floating number shows the score after the multiplier, while AddScore
				// receives the raw score.
				obj.numericalValue = (int)(score * scoreManager.GetMultiplier());
			}
			if(particle)
			{
				particle.PlayEffects();
			}
		}
	}
	
	/// <summary>
	/// Spawn behaviour.
	/// </summary>
	protected virtual IEnumerator Spawn()
	{
		// Bricks appear in a diagonal wave from about x = -2, z = -2. For example, a brick at (2,
		// 0, 2) waits 4*0.1 + 4*0.05 = 0.6 s.
		float timeToWait = (transform.position.x + 2f) * waitPerX + (transform.position.z + 2f) * waitPerY;
		yield return new WaitForSeconds(timeToWait);
		childTransform.renderer.enabled = true;
		if(shadowTransform)
		{
			shadowTransform.renderer.enabled = true;
		}
		float time = 0, timeForFadeIn = 0.3f;
		// The fade lasts 0.3 s. The last frame can push alpha slightly past 1.
		while(time < timeForFadeIn)
		{
			time += Time.deltaTime;
			Color color = childTransform.renderer.material.color;
			color.a = time / timeForFadeIn;
			childTransform.renderer.material.color = color;
			if(shadowTransform)
			{
				shadowTransform.renderer.material.color = color;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Deactivate this instance, for better game speed performance
	/// </summary>
	protected virtual void Deactivate()
	{
		destroyed = true;
		gameObject.active = false;
		childTransform.gameObject.active = false;
		if(shadowTransform)
		{
			shadowTransform.gameObject.active = false;
		}
	}
}
