using UnityEngine;

/// <summary>
/// Two-player match where the first side to reach targetScore ends the game; score is indexed by
/// PlayerType.
/// </summary>
public class TennisGame: MonoBehaviour 
{	
	public enum PlayerType
	{
		Player,
		AI,
		numPlayerTypes
	}
	
	protected TennisBallBehaviour tennisBall;
	
	public Transform aiBallServicePoint;
	public Transform playerBallServicePoint;
	
	/// <summary>
	/// One slot per PlayerType before numPlayerTypes: index 0 is Player, 1 is AI.
	/// </summary>
	public int[] score;
	public int targetScore = 10;
	
	private ScoreManager scoreManager;
	private GameController gameController;
	
	public bool multiplayer = false;
	
	void Start()
	{
		score = new int[2];
		
		for (int i = 0; i < score.Length; i++)
		{
			score[i] = 0;
		}
		
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>();
		gameController = ESUtilities.GetObjectOfType<GameController>();
		tennisBall = ESUtilities.GetObjectOfType<TennisBallBehaviour>();
	}
	
	void Update()
	{
		// Only the first player's win records a score, and only in single player, where it is the
		// elapsed game time.
		if (score[0] >= targetScore && !gameController.IsGameOver())
		{
			scoreManager.overrideText = true;
			gameController.SetGameOver(true);

			if (!multiplayer)
				scoreManager.SetScore(ESUtilities.GetObjectOfType<TennisTimer>().GetGameTime());
		}
		
		// The second slot only ends the game in multiplayer; against the AI it can pass
		// targetScore without ending play.
		if (multiplayer && score[1] >= targetScore && !gameController.IsGameOver())
		{
			gameController.SetGameOver(true);
		}
	}

	/**
     * Add score for the current player.
     */
	public void IncrementScore(PlayerType player)
	{
        // Add score for the player specified.
		score[(int)player]++;
		
        // Move the ball to the opposite player.
		if (player == PlayerType.AI)
		{
			// The scorer's opponent serves next, so the ball goes to the other side's service
			// point.
			tennisBall.transform.position = playerBallServicePoint.transform.position;
		}
		else if (player == PlayerType.Player)
		{
			tennisBall.transform.position = aiBallServicePoint.transform.position;
		}
		
        // Make sure ball state is reset after being put in another place.
		tennisBall.Reset();
	}

}
