using UnityEngine;

/// <summary>
/// Blows up when it touches a stone, pushing away every rigidbody within radius.
/// </summary>
public class CurlingExplodeOnImpact : MonoBehaviour {
	
	public Transform explosionEffect;
	public float radius = 200.0F;
	public float power = 1000.0F;
	private bool exploded;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter (Collision collision) {
		// Physical hits on both stone tags trigger it, but a trigger contact only does so for
		// "Behaviour".
		if (collision.collider.tag == "Behaviour" || collision.collider.tag == "AlternativeTarget") {
			Explode();
		}
	}
	
	void OnTriggerEnter(Collider other) {		
		if (other.tag == "Behaviour") {
			Explode();
		}
	}
	
	void Explode () {
		// Destroy is deferred, so a second contact in the same step must not blow it up again.
		if (exploded)
			return;
		exploded = true;
		var center = transform.position;
		Collider[] colliders = Physics.OverlapSphere (center, radius);
		foreach (Collider hit in colliders) {
			// Colliders without a rigidbody are skipped. 3.0 is the upwards modifier, which lifts
			// the bodies it hits.
			if (hit && hit.rigidbody)
				hit.rigidbody.AddExplosionForce(power, center, radius, 3.0f);
		}
		
		Instantiate(explosionEffect, transform.position, transform.rotation);
		// The object is destroyed right after the blast, so each bomb explodes once.
		Destroy(gameObject);
	}
	
	void OnDrawGizmos () {
		Gizmos.color = new Color(0.8f, 0.2f, 0.1f, 0.6f);
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
