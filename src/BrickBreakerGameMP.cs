/*
 * Sets game over once either player's score, read from index 0 or 1, reaches targetScore; the
 * gameOver check keeps it from being set again each frame.
 */
using UnityEngine;

public class BrickBreakerGameMP : MonoBehaviour
{
	protected ScoreManager scoreManager;
	protected GameController gameController;
	
	public int targetScore = 1;
	
	void Start()
	{
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>();
		gameController = ESUtilities.GetObjectOfType<GameController>();
	}
	
	void Update()
	{
		if(scoreManager.GetScore(0) >= targetScore ||
			scoreManager.GetScore(1) >= targetScore)
		{
			if(!gameController.gameOver)
			{
				gameController.SetGameOver(true);
			}
		}
	}
}
