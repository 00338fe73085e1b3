/*
 * Holds one high score record: game, player name and score.
 */
using UnityEngine;

public class HighScoreEntry
{
	public string gameName;
	public string playerName;
	public int score;
	
	public virtual string GetScoreAsString()
	{
		return score.ToString();
	}
}
