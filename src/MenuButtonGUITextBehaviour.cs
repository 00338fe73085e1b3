/*
 * Each frame rescales the text relative to its Start scale by 4:3 divided by the main camera's
 * aspect; for example, on a 16:9 screen it becomes 0.75 of its original size.
 */
using UnityEngine;

public class MenuButtonGUITextBehaviour : MonoBehaviour 
{

	private Vector3 originalScale;

	// Use this for initialization
	private void Start () 
	{
		originalScale = transform.localScale;
	}
	
	private void LateUpdate () 
	{
		float wantedAspectRatio = 4.0f / 3.0f;
		float currentAspectRatio = Camera.main.aspect;

		transform.localScale = originalScale * (wantedAspectRatio/currentAspectRatio);
	}
}
