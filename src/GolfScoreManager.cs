/*
 * Keeps golf scores across scene loads: a single persistent instance copies the live scores into
 * totalScore at the end of each course, reports that copy as the score, and destroys itself when a
 * non-golf scene loads. The winner is the player with the fewest strokes.
 */
using UnityEngine;

public class GolfScoreManager : ScoreManager 
{
	private float[] totalScore;

	protected override void Start ()
	{
		base.Start ();

		var oldInstance = ESUtilities.GetObjectOfType<GolfScoreManager>();
		if(oldInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);

		totalScore = new float[numberOfPlayers];
		for(int i = 0; i < totalScore.Length; i++)
		{
			totalScore[i] = 0;
		}
	}

	protected override void Update ()
	{
		base.Update ();
	}

	public virtual void GoToNextScene()
	{	
		for(int i = 0; i < numberOfPlayers; i++)
		{
			// GetScore returns this copy, not the live score.
			totalScore[i] = currentScores[i];
		}
	}

	public virtual int GetTotalScore(int player = 0)
	{
		return (int)totalScore[player];
	}

	public override float GetScore(int player = 0)
	{
		return GetTotalScore(player);
	}

	public virtual void Unload()
	{
		Destroy(gameObject);
	}

	public void OnLevelWasLoaded(int level) 
	{
		const string searchPattern = @"^Mini-golf(\d+)$";
		const string searchPatternMP = @"^Mini-golfMP(\d+)$";

		// Stays alive only in scenes named Mini-golf or Mini-golfMP followed by digits, or Proxy;
		// for example, Mini-golf3 keeps it and re-enables the score text.
		if(System.Text.RegularExpressions.Regex.IsMatch(Application.loadedLevelName, searchPattern)
		   || System.Text.RegularExpressions.Regex.IsMatch(Application.loadedLevelName, searchPatternMP)
		   || Application.loadedLevelName == "Proxy")
		{
			if(!scoreTextMesh) scoreTextMesh = scoreText3D.GetComponent<TextMesh>();
			scoreTextMesh.renderer.enabled = true;
		}
		else
		{
			Unload();
		}
	}

	public override int GetWinningPlayerID()
	{
		int winningPlayer = -1;

		float lowestScore = float.PositiveInfinity;
		for(int i = 0; i < currentScores.Length; i++)
		{
			if(lowestScore > currentScores[i])
			{
				lowestScore = currentScores[i];
				winningPlayer = i;
			}
		}

		// A tie for lowest gives -1: scores {4, 3, 3} pick player 1 first, then player 2 matches
		// and -1 is returned.
		for(int i = 0; i < currentScores.Length; i++)
		{
			if(winningPlayer != i)
			{
				if(currentScores[i] == lowestScore)
				{
					return -1;
				}
			}
		}

		return winningPlayer;
	}
}
