using UnityEngine;

/// <summary>
/// Shows numericalValue in its TextMesh where it was spawned; the number rises up the screen and
/// fades over lifetime, then the object destroys itself.
/// </summary>
public class FloatingNumbersBehaviour : MonoBehaviour
{
	public int numericalValue;
	public float lifetime = 1f;
	public float riseSpeed = 1f;
	
	private float time;
	private TextMesh textMesh;
	
	private void Awake()
	{
		textMesh = GetComponentInChildren<TextMesh>();
	}
	
	private void Update()
	{
		// Set each frame, as the spawner writes the value just after Instantiate.
		textMesh.text = numericalValue.ToString();
		
		time += Time.deltaTime;
		// Up on screen, whichever way the camera looks.
		transform.position += Camera.main.transform.up * (riseSpeed * Time.deltaTime);
		
		Color color = textMesh.renderer.material.color;
		color.a = 1 - time / lifetime;
		textMesh.renderer.material.color = color;
		
		if(time >= lifetime)
		{
			Destroy(gameObject);
		}
	}
}
