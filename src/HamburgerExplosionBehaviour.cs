/*
 * Pools explosion effects: Start makes numberOfInstancesToCache sets, each holding one copy of
 * every particle prefab parented here, and PlayEffect plays the next set in turn.
 */
using UnityEngine;

public class HamburgerExplosionBehaviour : MonoBehaviour 
{
	public int numberOfInstancesToCache = 3;
	public HamburgerExplosionParticleBehaviour[] particles;

	public HamburgerExplosionParticleBehaviour[][] instances;
	protected int index = 0;

	// Use this for initialization
	void Start () 
	{
		instances = new HamburgerExplosionParticleBehaviour[numberOfInstancesToCache][];

		for(int i = 0; i < numberOfInstancesToCache; i++)
		{
			instances[i] = new HamburgerExplosionParticleBehaviour[particles.Length];
			for(int j = 0; j < particles.Length; j++)
			{
				var newParticle = Instantiate(particles[j], transform.localPosition, transform.localRotation) as HamburgerExplosionParticleBehaviour;
				instances[i][j] = newParticle;
				newParticle.transform.parent = transform;
			}
		}
	}

	public void PlayEffect()
	{
		foreach(var particle in instances[index])
		{
			particle.PlayEffects();
		}

		index++;
		// Wraps the index, so with 3 sets the plays cycle 0, 1, 2, 0 and a set is restarted only
		// after the other two have been used.
		while(index >= numberOfInstancesToCache)
		{
			index -= numberOfInstancesToCache;
		}
	}
}
