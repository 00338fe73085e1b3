/*
 * A fly that acts as a power-up and is picked up by a single click. Start draws a random mode,
 * then assigns InstaKill, so powerUpMode ends as InstaKill, and sets the heading mode to curve. A
 * click runs a coroutine on this object: it either hits every object tagged "Behaviour", or
 * enlarges their colliders for a while and then resets them. Each coroutine destroys the power-up
 * when it is done.
 */
using UnityEngine;
using System.Collections;

public class FlySwatterPowerUpBehaviour : FlyBehaviour {
	public enum PowerUpMode {
		InstaKill, LargeFlySwatter
	}
	
	public float sizeMultiplier = 2;
	public float timeSizeMultiplierActive = 10;	
	private bool pickedUp;
	public Color[] colors;
	private PowerUpMode powerUpMode;

	public override void Start() {
		base.Start();
		int numPowerUps = System.Enum.GetNames(typeof(PowerUpMode)).Length;
		// SetColor indexes colors by mode, so the array needs an entry per mode; a mismatch only
		// logs a warning.
		if (this.colors.Length != numPowerUps) {
			Debug.LogWarning("Colors size does not match with number of powerup types!");
		}
		int selection = Random.Range(0, numPowerUps);
		this.powerUpMode = (PowerUpMode)selection;
		powerUpMode = PowerUpMode.InstaKill;
		this.mode = Mode.curve;

		this.SetColor();
	}

	public override void Update() {
		base.Update();

	}

	/// <summary>
	/// Once picked up it is not removed here, because its running coroutine destroys it.
	/// </summary>
	public override void HandleOutOfRange() {
		if (!pickedUp) {
			Destroy(this.gameObject);
		}
	}

	public override void HandleClickPressed() {
		// pickedUp makes later clicks do nothing.
		if (!pickedUp) {
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(this.onHitSound, this.onDeathVolume);
			pickedUp = true;
			switch (this.powerUpMode) {
				case PowerUpMode.InstaKill:
					StartCoroutine(DestroyAllFlies());
					break;
				case PowerUpMode.LargeFlySwatter:
					StartCoroutine(LargeFlySwatter());
					break;	
			}
		}
	}

	public void SetColor() {
		switch (powerUpMode) {
		case PowerUpMode.InstaKill :
			// Example: colors[0] (1, 0.8, 0, 1) becomes (0.5, 0.4, 0, 1).
			Color c0 = colors[0] * .5f;
			c0.a = 1;
			childTransform.renderer.material.color = c0;
			break;
		case PowerUpMode.LargeFlySwatter :
			Color c1 = colors[1] * .5f;
			c1.a = 1;
			childTransform.renderer.material.color = c1;
			break;
		}
	}
	
	private IEnumerator DestroyAllFlies() {
		ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(this.onDeathSound, this.onDeathVolume);
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Behaviour");
		foreach (GameObject obj in objs) {
			
			// Each object tagged "Behaviour" must carry a FlyBehaviour.
			FlyBehaviour behaviour = obj.GetComponent<FlyBehaviour>();
			behaviour.HandleHit();
		}
		Destroy(this.gameObject);
		yield return null;
	}

	private IEnumerator LargeFlySwatter() {
		// The power-up is hidden but kept alive, because the timer runs as a coroutine on it.
		childTransform.renderer.enabled = false;
		shadowTransform.renderer.enabled = false;
		// Only flies present at pickup are enlarged; `if (fly)` skips any destroyed in the
		// meantime.
		GameObject[] flies = GameObject.FindGameObjectsWithTag("Behaviour");
		foreach (GameObject fly in flies) {
			if (fly) {
				FlyBehaviour behaviour = fly.GetComponent<FlyBehaviour>();
				behaviour.SetSizeMultiplier(this.sizeMultiplier);
			}
		}
		ESUtilities.GetObjectOfType<IngameMenu>(false).ShowPowerUp(this.timeSizeMultiplierActive);
		yield return new WaitForSeconds(this.timeSizeMultiplierActive);
		foreach (GameObject fly in flies) {
			if (fly) {	
				FlyBehaviour behaviour = fly.GetComponent<FlyBehaviour>();
				behaviour.SetSizeMultiplier(1);
			}
		}
		Destroy(this.gameObject);
		yield return null;
	}

	/// <summary>
	/// The model is not rotated, only the shadow follows.
	/// </summary>
	public override void UpdateChildTransforms() {
		this.shadowTransform.position = this.transform.position + this.shadowOffset;
	}
}
