/*
 * Fly variant that always uses curve mode and ignores size changes.
 */
using UnityEngine;

public class BombBehaviour : FlyBehaviour {
	public override void SetSizeMultiplier(float multiplier) { }
	protected override void SelectMode() {
		mode = FlyBehaviour.Mode.curve;
	}
}
