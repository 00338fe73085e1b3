/*
 * Scores go to this fly's playerId; the playerID argument is ignored.
 */
using UnityEngine;

public class MultiplayerFlyBehaviour : FlyBehaviour {
	public int playerId;

	public override void AddScore(int score, int playerID = 0) {
		scoreManager.AddScore(score, playerId);
	}

}
