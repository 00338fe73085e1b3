using UnityEngine;

/// <summary>
/// Class that implements ScoreManager, and functions as a Score and Time Remaining class for the Burger cooking game.
/// </summary>
public class BurgerGameScoreManager : ScoreManager{
	
	protected float timeSinceStartup;
	// Update is called once per frame
	protected override void Update () {
		
		base.Update();
		// The score rises by one per second played, added to the base score each time it is read.
		timeSinceStartup+=Time.deltaTime;
	}
	
	public override float GetScore(int player=0){
		return base.GetScore(player) + timeSinceStartup;	
	}
}
