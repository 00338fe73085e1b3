/*
 * Keeps the camera trailing a thrown curling stone on the horizontal plane. Once the stone is
 * thrown, the camera moves only when the stone is more than deadZone away, and then stops exactly
 * deadZone short of it. changeTarget snaps the camera over a new target and caches its
 * StoneBehaviour, which decides whether following happens.
 */
using UnityEngine;

public class CurlingCameraBehaviour : GenericGameBehaviour {
	public Transform curlingStone = null;
	
	public float deadZone;
	
	private StoneBehaviour stoneBehaviour;
	
	private bool followingEnabled = true;
	
	public override void Update() {
		base.Update();
		
		if (stoneBehaviour && stoneBehaviour.thrown) {
			followingEnabled = true;
		}
		else {
			followingEnabled = false;
		}
		
		if (followingEnabled) {
			Vector3 target = curlingStone.transform.position;
			Vector3 source = transform.position; // camera
			
			target.y = 0;
			source.y = 0;
			
			Vector3 delta = target - source;
			
			if (delta.sqrMagnitude > deadZone * deadZone) {
				// Example: with deadZone 5 and the stone 8 units ahead on x, the camera lands 5
				// units behind it at its own height.
				Vector3 newPosition = target - delta.normalized * deadZone;
				newPosition.y = transform.position.y;
				transform.position = newPosition;
			}
		}
		
		//fix for tilt drift from adding force to stone
		var newPos = transform.position;
		// z is forced to zero every frame, so following moves the camera along x.
		newPos.z = 0;
		transform.position = newPos;
	}
	
	public void changeTarget(Transform target) {
		curlingStone = target;
		var position = target.position;
		position.y = transform.position.y;
		transform.position = position;
		
		stoneBehaviour = curlingStone.GetComponent<StoneBehaviour>();
	}
}
