/*
 * Zeroes the single player's golf score, if a GolfScoreManager exists, before restarting.
 */
using UnityEngine;

public class GolfIngameMenuSP : IngameMenu 
{
	public override void OnMenuRestart ()
	{
		var scoreManager = ESUtilities.GetObjectOfType<GolfScoreManager>();
		if(scoreManager)
		{
			scoreManager.SetScore(0);
		}

		base.OnMenuRestart ();
	}
}
