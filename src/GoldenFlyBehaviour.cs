/*
 * A fly that always curves and takes clicksRequired clicks to kill. Clicks before the last play
 * the hit sound. The last one plays the death sound and effect, shows and adds the score, and
 * destroys the object rather than deactivating it.
 */
using UnityEngine;

public class GoldenFlyBehaviour : FlyBehaviour {

	public int clicksRequired = 2;

	public override void HandleClickPressed() {
		clicksRequired--;
		if (clicksRequired <= 0) {
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(this.onDeathSound, 1);
			// No null check: this needs onDeathParticle set so that Start made an instance.
			this.onDeathParticleInstance.PlayEffects();
			this.onDeathParticleInstance.transform.position = this.transform.position + new Vector3(0, -0.1f, 0);
			FloatingNumbersBehaviour a = Instantiate(floatingNumbersPrefab, this.transform.position, Quaternion.Euler(0, 180, 0)) as FloatingNumbersBehaviour;
			a.numericalValue = this.scoreValue;
			this.AddScore(this.scoreValue);
			Destroy(this.gameObject);
		}
		else {
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(this.onHitSound, 1);
		}
	}

	protected override void SelectMode() {
		this.mode = Mode.curve;
	}
}
