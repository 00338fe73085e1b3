using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Starts the waves in order once the game has started. After the last wave it keeps restarting the
/// last one.
/// </summary>
public class WaveSpawnerBehaviour : MonoBehaviour 
{
	public WaveBehaviour[] waves;
	
	private WaveBehaviour currentWave;
	private int index = 0;
	
	protected Vector3 spawnStartPosition;
	protected Vector3 spawnEndPosition;
	
	private GameController gameController;

	// Use this for initialization
	private void Start () 
	{
		gameController = ESUtilities.GetObjectOfType<GameController>(false);
		
		spawnStartPosition = transform.position - transform.lossyScale * 0.5f;
		spawnEndPosition = transform.position + transform.lossyScale * 0.5f;
		
		StartCoroutine(WaitForStart());
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Stops spawning on game over; waves that are already running keep their own coroutines.
		// Without a GameController there is no game over.
		if(gameController && gameController.IsGameOver(false))
		{
			StopAllCoroutines();
		}
	}
	
	
	private IEnumerator WaitForStart()
	{
		GameController gameController = ESUtilities.GetObjectOfType<GameController>(false);
		// If there is no GameController, spawning starts at once.
		while(gameController && !gameController.gameStarted)
		{
			yield return null;
		}
		StartCoroutine(Spawner());
	}
	
	
	private IEnumerator Spawner()
	{
		while(true)
		{
			currentWave = waves[index];
			// The index stops at the last wave, so that wave repeats forever.
			if(index < waves.Length - 1)
			{
				index++;
			}
			currentWave.StartWave();
			
			float time = 0;
			// The next wave starts after timeBeforeNextWaveStarts seconds, or sooner if the
			// current wave reports done.
			while(time < currentWave.timeBeforeNextWaveStarts && !currentWave.done)
			{
				time += Time.deltaTime;
				yield return null;
			}
			yield return null;
		}
	}
}
