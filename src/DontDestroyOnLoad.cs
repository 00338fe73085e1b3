/*
 * Keeps its game object alive across scene loads from Start onward.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}
