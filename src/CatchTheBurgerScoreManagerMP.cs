using System;
using UnityEngine;

/// <summary>
/// Class representing a score manager for the Catch The Burger game with multiple players.
/// </summary>
public class CatchTheBurgerScoreManagerMP : ScoreManager {
	public TextMesh Player2Score;
	
	protected override void UpdateScore() {
		
		if(!overrideText) {
			
			// A single-player setup has one score, and the second text mesh is then left as it is.
			if(currentScores.Length == 1) {
				scoreTextMesh.text = String.Format("{0:0}",currentScores[0]);
			} else {
				scoreTextMesh.text = String.Format("{0:0}",currentScores[0]);
				Player2Score.text  = String.Format("{0:0}",currentScores[1]);
			}
		}
	}
	
	public override void SetTextEnabled(bool enabled) {
		base.SetTextEnabled(enabled);
		// Player2Score must be assigned even in single-player, because this line uses it
		// unchecked.
		Player2Score.GetComponent<Renderer>().enabled = enabled;
	}
}
