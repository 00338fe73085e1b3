/*
 * Fades its object out over timeToLive seconds while turning it each frame to face the world
 * origin, then destroys it.
 */
using UnityEngine;

public class BrickBreakerColliderBehaviour : MonoBehaviour
{
	float currentTime;
	public float timeToLive = 2;
	
	// Use this for initialization
	void Start () 
	{
		currentTime = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentTime += Time.deltaTime;
		
		UpdateOrientation();
		UpdateColor();
		
		if(currentTime >= timeToLive)
		{
			Destroy(gameObject);
		}
	
	}
	
	private void UpdateOrientation()
	{
		// Lerp in centre orientation
		Vector3 centrePosition = new Vector3(0,0,0);
		Vector3 direction = centrePosition - transform.position;
		direction.Normalize();
		
		Quaternion targetOrientation = Quaternion.LookRotation(direction);
		transform.rotation = targetOrientation;
	}
	
	private void UpdateColor()
	{
		// Alpha falls linearly with age: at currentTime 0.5 of a timeToLive of 2 it is 0.75, and
		// it reaches 0 on the frame the object is destroyed.
		float transparancy = 1-currentTime/timeToLive;
		Color currentColor = renderer.material.color;
		currentColor.a = transparancy;
		renderer.material.color = currentColor;
	}
}
