/*
 * Tracks scoring objects inside a trigger zone for player 0. A Behaviour-tagged object adds
 * pointsWorth when it enters and removes it when it leaves, and AlternativeTarget objects do the
 * reverse, so the score reflects what currently sits inside.
 */
using UnityEngine;

public class CurlingTarget : MonoBehaviour {
	private ScoreManager scoreManager;
	public int pointsWorth = 1;

	
	// Use this for initialization
	void Start () {
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "AlternativeTarget") {
			scoreManager.SubstractScore(pointsWorth, 0);
		}
		else if (other.tag == "Behaviour") {
			scoreManager.AddScore(pointsWorth, 0);
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.tag == "AlternativeTarget") {
			scoreManager.AddScore(pointsWorth, 0);
		}
		else if (other.tag == "Behaviour") {
			scoreManager.SubstractScore(pointsWorth, 0);
		}
	}
}
