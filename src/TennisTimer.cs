/*
 * Timer that reports remaining time floored at zero, constant progress 1, and never ends the game.
 */
using UnityEngine;

public class TennisTimer : TimeRemaining
{
	public override float GetGameTimeRemaining()
	{
		return Mathf.Max(0,currentTime);
	}
	
	public override float GetGameProgress()
	{
		return 1;
	}
	
	public override bool IsGameDone()
	{
		return false;
	}
	
	public override void SetGameOver()
	{
		
	}
}
