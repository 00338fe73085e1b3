/*
 * Runs the single-player wave loop: a coroutine polls twice a second until every brick it knows of
 * reports destroyed, then clears bricks and balls, advances wave and level, loads the next wave
 * scene additively and collects its bricks. Cursors may not spawn balls for
 * timeBeforeBallSpawnIsAllowed seconds at startup and after each wave. It also supplies the ball
 * speed multiplier and counts down the ball reserve shown in the lives text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BrickBreakerGame : MonoBehaviour
{
	public int maxWaves = 5;				// Waves needed to go to the next level
	public int currentLevel = 1;	
	public int currentWave;
	public int numberOfBalls = 3;
	
	public float speedPerWave = 0.1f;
	public float speedPerLevel = 1;
	
	public GUIText lifesText;
	
	public float timeBeforeBallSpawnIsAllowed = 5;
		
	protected BrickBreakerBrickBehaviour[] bricks;
	
	public Transform[] backgrounds;
	protected int backgroundIndex = 0;
	
	protected void Start()
	{
		bricks = ESUtilities.GetObjectsOfType<BrickBreakerBrickBehaviour>();
		lifesText.text = Mathf.Clamp(numberOfBalls,0,int.MaxValue).ToString();
		ESUtilities.GetObjectOfType<ScoreManager>().SetMultiplier(1);
		foreach(Transform background in backgrounds)
		{
			background.renderer.enabled = false;
		}
		// backgrounds needs at least one entry; the first one stays shown until the level rises.
		backgrounds[0].renderer.enabled = true;
		StartCoroutine(UpdateLevel());
		
		StartCoroutine(StartupCo());
	}
	
	IEnumerator StartupCo()
	{
		yield return new WaitForSeconds(timeBeforeBallSpawnIsAllowed);
		BrickBreakerCursorBehaviour[] cursors = ESUtilities.GetObjectsOfType<BrickBreakerCursorBehaviour>();
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.SetAllowedToSpawn(true);
		}
	}
	
	IEnumerator UpdateLevel()
	{
		while(true)
		{
			// Wait for all bricks to be destroyed
			if(bricks.Length == 0 || AllBricksDestroyed())
			{
				yield return StartCoroutine(GoToNextWave());
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	IEnumerator GoToNextWave()
	{	
		BrickBreakerCursorBehaviour[] cursors = ESUtilities.GetObjectsOfType<BrickBreakerCursorBehaviour>();
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.SetAllowedToSpawn(false);
		}
		
		// First delete old bricks
		foreach(BrickBreakerBrickBehaviour brick in bricks)
		{
			Destroy(brick.gameObject);
			yield return null;
		}
	
		// Fresh set of bricks!
		currentWave++;
		// With maxWaves 5, reaching wave 5 resets currentWave to 0 and raises the level, the score
		// multiplier and the background, so the loaded scenes run BrickBreakerWave1 to 4 and then
		// 0.
		if(currentWave % maxWaves == 0)
		{
			currentWave = currentWave % maxWaves;
			currentLevel++;
			ESUtilities.GetObjectOfType<ScoreManager>().IncreaseMultiplier(1);
			
			backgroundIndex++;
			UpdateBackground();
		}
		
		BrickBreakerBall2D[] balls = ESUtilities.GetObjectsOfType<BrickBreakerBall2D>(true); // No ball in play is no fault: suppress the warning
		foreach(BrickBreakerBall2D ball in balls)
		{
			// Marking every ball as a bonus ball first keeps its destruction from calling
			// DecreaseBalls.
			ball.bonusBall = true;
			ball.DestroyGameBehaviour();
		}	
		
		AsyncOperation loadLevel = Application.LoadLevelAdditiveAsync("BrickBreakerWave" +  currentWave);
		yield return loadLevel;
		
		bricks = ESUtilities.GetObjectsOfType<BrickBreakerBrickBehaviour>();
		yield return new WaitForSeconds(timeBeforeBallSpawnIsAllowed);
		foreach(BrickBreakerCursorBehaviour cursor in cursors)
		{
			cursor.SetAllowedToSpawn(true);
		}
	}
	
	public float GetBallSpeedMultiplier()
	{
		// With the defaults, level 2 and wave 3 give 1*2 + 0.1*3 = 2.3.
		return speedPerLevel*currentLevel + speedPerWave*currentWave;
	}
	
	public void DecreaseBalls()
	{
		numberOfBalls -= 1;
		// Game over comes only when the count drops below zero, so with 3 balls the fourth loss
		// ends the game, while the text is clamped to show 0.
		if(numberOfBalls < 0)
		{
			ESUtilities.GetObjectOfType<GameController>().SetGameOver(true);
		}
		lifesText.text = Mathf.Clamp(numberOfBalls,0,int.MaxValue).ToString();
	}
	
	public bool AllBricksDestroyed()
	{
		foreach(BrickBreakerBrickBehaviour brick in bricks)
		{
			if(!brick.destroyed)
			{
				return false;
			}
		}
		return true;
	}
	
	private void UpdateBackground()
	{
		// The index is capped at the last background, which then stays shown for every later
		// level.
		if(backgroundIndex >= backgrounds.Length-1)
		{
			backgroundIndex = backgrounds.Length-1;
		}
		foreach(Transform background in backgrounds)
		{
			background.renderer.enabled = false;
		}
		backgrounds[backgroundIndex].renderer.enabled = true;
	}
	
}
