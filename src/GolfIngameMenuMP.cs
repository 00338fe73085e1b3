/*
 * Zeroes both players' golf scores, when a GolfScoreManager exists, before the base restart runs.
 */
using UnityEngine;

public class GolfIngameMenuMP : IngameMenuMP 
{
	public override void OnMenuRestart ()
	{
		var scoreManager = ESUtilities.GetObjectOfType<GolfScoreManager>();
		if(scoreManager)
		{
			scoreManager.SetScore(0, 0);
			scoreManager.SetScore(0, 1);
		}
		
		base.OnMenuRestart ();
	}	
}
