/*
 * Spawns moles, treasure chests and bombs at SpawnPoint-tagged objects at random intervals once
 * the game has started. Start finds the points, marks each as free, and prefills three pools with
 * numberOfInstancesToCache deactivated instances each. Update accumulates time only while
 * gameController.gameStarted, then picks a kind, spawns it and draws the next interval. Each spawn
 * method reactivates the first inactive pooled instance or grows the pool, and GetRandomPosition
 * avoids points used within timeSpawnPointInvalid.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnMoles : MonoBehaviour 
{
	public MoleBehaviour prefab_mole;
	public MoleBehaviour prefab_treasureChest;
	public MoleBehaviour prefab_bomb;
	
	/// <summary>
	/// Per kind, so 16 yields 48 instances at Start.
	/// </summary>
	public int numberOfInstancesToCache = 16;
	
	public float timeBetweenSpawnsMin = 0.5f;
	public float timeBetweenSpawnsMax = 1.5f;
	public float treasureChestSpawnPercentage = 0.1f;
	public float bombSpawnPercentage = 0.15f;
	
	public float timeSpawnPointInvalid = 1.0f; // Delay between when a mole spawns, and when another can spawn near
	
	/// <summary>
	/// Both start at zero and the spawn test is strict, so nothing spawns until gameStarted lets
	/// time accumulate.
	/// </summary>
	public float timeForNextSpawn;
	public float timeSinceLastSpawn;
	
	private GameObject[] spawnPoints;
	private float[] spawnTimes;
	
	private GameController gameController;
	
	public List<MoleBehaviour> cachedMoles;
	public List<MoleBehaviour> cachedTreasureChests;
	public List<MoleBehaviour> cachedBombs;
	
	void Start () 
	{
		gameController = ESUtilities.GetObjectOfType<GameController>();
		
		// Instantiate an mole in random positions over time
		spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
		
		// Cache spawn points and times they were taken
		spawnTimes = new float[spawnPoints.Length];
		for (int i = 0 ; i < spawnTimes.Length ; i++)
		{
			// Back-dating by timeSpawnPointInvalid makes every point free at once: t - invalid +
			// invalid equals t, which is not greater than t.
			spawnTimes[i] = Time.timeSinceLevelLoad - timeSpawnPointInvalid;
		}
		
		cachedMoles = new List<MoleBehaviour>();
		cachedTreasureChests = new List<MoleBehaviour>();
		cachedBombs = new List<MoleBehaviour>();
		
		for (int i = 0 ; i < numberOfInstancesToCache ; i++)
		{
			MoleBehaviour mole = Instantiate(prefab_mole) as MoleBehaviour;
			cachedMoles.Add(mole);
			mole.Deactivate();
			
			MoleBehaviour chest = Instantiate(prefab_treasureChest) as MoleBehaviour;
			cachedTreasureChests.Add(chest);
			chest.Deactivate();
			
			MoleBehaviour bomb = Instantiate(prefab_bomb) as MoleBehaviour;
			cachedBombs.Add(bomb);
			bomb.Deactivate();
		}		
	}
	
	void Update () 
	{
		if (gameController.gameStarted)
		{
			timeSinceLastSpawn += Time.deltaTime;
		}
		
		if (timeSinceLastSpawn > timeForNextSpawn)
		{						
			// The rolls are independent: with 0.1 and 0.15, a chest has 0.1 chance, a bomb 0.9 ×
			// 0.15 = 0.135, and a mole the remaining 0.765.
			if (Random.Range(0.0f,1.0f) < treasureChestSpawnPercentage)
			{
				SpawnTreasureChest();
			}
			else if (Random.Range(0.0f,1.0f) < bombSpawnPercentage)
			{
				SpawnBomb();
			}
			else
			{
				SpawnMole();
			}
			
			timeSinceLastSpawn = 0.0f;
			timeForNextSpawn = Random.Range(timeBetweenSpawnsMin,timeBetweenSpawnsMax);
		}
	}
	
	void SpawnMole()
	{
		bool needsToCreate = true;
		
		for (int i = 0 ; i < cachedMoles.Count ; i++)
		{
			// IsActive also stays true while a hit instance's death effect plays, so such
			// instances are skipped.
			if (cachedMoles[i].IsActive() == false)
			{
				cachedMoles[i].transform.position = GetRandomPosition();
				cachedMoles[i].Activate();
				needsToCreate = false;
				break;
			}
		}
		
		if (needsToCreate)
		{
			// The pool only grows, never shrinks; the new instance is kept for later reuse.
			MoleBehaviour mole = Instantiate(prefab_mole) as MoleBehaviour;
			cachedMoles.Add(mole);
			mole.transform.position = GetRandomPosition();
			mole.Activate();
		}
	}
	
	void SpawnTreasureChest()
	{
		bool needsToCreate = true;
		
		for (int i = 0 ; i < cachedTreasureChests.Count ; i++)
		{
			if (cachedTreasureChests[i].IsActive() == false)
			{
				cachedTreasureChests[i].transform.position = GetRandomPosition();
				cachedTreasureChests[i].Activate();
				needsToCreate = false;
				break;
			}
		}
		
		if (needsToCreate)
		{
			MoleBehaviour chest = Instantiate(prefab_treasureChest) as MoleBehaviour;
			cachedTreasureChests.Add(chest);
			chest.transform.position = GetRandomPosition();
			chest.Activate();
		}
	}
	
	void SpawnBomb()
	{
		bool needsToCreate = true;
		
		for (int i = 0 ; i < cachedBombs.Count ; i++)
		{
			if (cachedBombs[i].IsActive() == false)
			{
				cachedBombs[i].transform.position = GetRandomPosition();
				cachedBombs[i].Activate();
				needsToCreate = false;
				break;
			}
		}
		
		if (needsToCreate)
		{
			MoleBehaviour bomb = Instantiate(prefab_bomb) as MoleBehaviour;
			cachedBombs.Add(bomb);
			bomb.transform.position = GetRandomPosition();
			bomb.Activate();
		}
	}
	
	Vector3 GetRandomPosition()
	{
		// Requires at least one spawn point; with none, spawnTimes has no index 0. Probing starts
		// at a random point and steps forward with wraparound.
		int index = Random.Range(0,spawnPoints.Length);
		int numberSearched = 0;
		
		while ((spawnTimes[index] + timeSpawnPointInvalid) > Time.timeSinceLevelLoad)
		{
			index = (index + 1) % spawnPoints.Length;
			numberSearched++;
			
			// When every point is busy the loop stops after Length + 1 steps and uses the current
			// point anyway; with 4 busy points it ends one past the start.
			if (numberSearched > spawnPoints.Length)
			{
				Debug.LogWarning("took to many tries!");
				break;
			}
		}
		
		// Stamping the chosen point blocks it for the next timeSpawnPointInvalid seconds.
		spawnTimes[index] = Time.timeSinceLevelLoad;
		
		return spawnPoints[index].transform.position;
	}
}
