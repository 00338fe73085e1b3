/*
 * Grill marker holding an occupied flag; its Start and Update do nothing.
 */
using UnityEngine;
using static ESUtilities;

public class BurgerGameGrill : MonoBehaviour
{
	public bool occupied;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
