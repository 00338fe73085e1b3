using UnityEngine;

/// <summary>
/// Class representing a conveyor belt.
/// </summary>
public class BurgerPrepConveyorBelt : MonoBehaviour{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
