/*
 * Runs turns between golf balls: one ball per player is spawned disabled and only the current one
 * is enabled. When that ball disables itself after a shot, play moves to the next ball not yet
 * put. Once every ball is done, scores are stored and, two seconds later, the next course or the
 * main menu is loaded.
 */
using UnityEngine;
using System.Collections;

public class GolfPlayerManager : MonoBehaviour 
{
	public int numberOfPlayers = 2;

	public GolfBallRoot[] golfBallPrefabs;
	protected GolfBallRoot[] golfBallInstances;

	protected int currentGolfBallIndex = 0;

	// Use this for initialization
	void Start () 
	{
		golfBallInstances = new GolfBallRoot[numberOfPlayers];
		for(int i = 0; i < numberOfPlayers; i++)
		{
			golfBallInstances[i] = Instantiate(golfBallPrefabs[i], transform.position, transform.rotation) as GolfBallRoot;
			golfBallInstances[i].SetIndex(i);
			golfBallInstances[i].DisableBall();
		}

		golfBallInstances[currentGolfBallIndex].EnableBall();
	}
	
	// Update is called once per frame
	protected bool gameOverStarted = false;
	void Update () 
	{
		if(!golfBallInstances[currentGolfBallIndex].IsEnabled())
		{
			int watchdog = 0;

			currentGolfBallIndex = (currentGolfBallIndex + 1) % numberOfPlayers;
			// Skips balls already put; the watchdog stops after numberOfPlayers checks so this
			// cannot loop forever when all are done. Example with 3 players: ball 0 stops and ball
			// 1 is put, so ball 2 is enabled.
			while(golfBallInstances[currentGolfBallIndex].IsDone() && (watchdog = watchdog + 1) <= numberOfPlayers)
			{
				currentGolfBallIndex++;
				currentGolfBallIndex %= numberOfPlayers;
			}			

			golfBallInstances[currentGolfBallIndex].EnableBall();
		}

		bool gameOver = true;
		for(int i = 0; i < numberOfPlayers; i++)
		{
			if(!golfBallInstances[i].IsDone())
			{
				gameOver = false;
			}
		}		

		// The flag keeps the end sequence from starting again on later frames.
		if(gameOver && !gameOverStarted)
		{
			StartCoroutine(GameOverProcess());
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, 0.4f);
	}

	private IEnumerator GameOverProcess()
	{
		gameOverStarted = true;

		var scoreManager = ESUtilities.GetObjectOfType<GolfScoreManager>();
		if(scoreManager)
		{
			scoreManager.GoToNextScene();
		}

		yield return new WaitForSeconds(2);

		var controller = ESUtilities.GetObjectOfType<GolfGameController>();
		if(controller != null)
		{
			controller.OnCourseComplete();
		}
		else
		{
			Debug.LogWarning("The level was started without a GolfGameController: returning to menu!");
			Application.LoadLevel("MainMenu");
		}
	}
}
