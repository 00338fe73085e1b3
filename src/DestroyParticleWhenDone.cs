/*
 * Destroys its game object once the attached particle system stops playing.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class DestroyParticleWhenDone : MonoBehaviour
{
	private void LateUpdate ()
	{
		if(!particleSystem.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
