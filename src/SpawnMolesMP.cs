/*
 * Two-player spawner using the same timing, pooling and spawn-point scheme, with pools for two
 * mole prefabs and bombs. Start prefills each pool with numberOfInstancesToCache deactivated
 * instances and marks every spawn point free. Update accumulates time only after the game starts,
 * then rolls for a bomb first and otherwise picks either mole pool evenly. Each spawn method
 * reuses the first inactive instance or instantiates and adds a new one, and GetRandomPosition
 * probes for a point not used within timeSpawnPointInvalid.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnMolesMP : MonoBehaviour 
{
	public MoleBehaviour prefab_mole1;
	public MoleBehaviour prefab_mole2;
	public MoleBehaviour prefab_bomb;
	
	public int numberOfInstancesToCache = 16;
	
	public float timeBetweenSpawnsMin = 0.5f;
	public float timeBetweenSpawnsMax = 1.5f;
	public float treasureChestSpawnPercentage = 0.1f;
	public float bombSpawnPercentage = 0.15f;
	
	public float timeSpawnPointInvalid = 1.0f; // Delay between when a mole spawns, and when another can spawn near
	
	public float timeForNextSpawn;
	public float timeSinceLastSpawn;
	
	private GameObject[] spawnPoints;
	private float[] spawnTimes;
	
	private GameController gameController;
	
	public List<MoleBehaviour> cachedMoles1;
	public List<MoleBehaviour> cachedMoles2;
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
			// Back-dated so the free test passes for every point right away.
			spawnTimes[i] = Time.timeSinceLevelLoad - timeSpawnPointInvalid;
		}
		
		cachedMoles1 = new List<MoleBehaviour>();
		cachedMoles2 = new List<MoleBehaviour>();
		cachedBombs = new List<MoleBehaviour>();
		
		for (int i = 0 ; i < numberOfInstancesToCache ; i++)
		{
			MoleBehaviour mole1 = Instantiate(prefab_mole1) as MoleBehaviour;
			cachedMoles1.Add(mole1);
			mole1.Deactivate();
			
			MoleBehaviour mole2 = Instantiate(prefab_mole2) as MoleBehaviour;
			cachedMoles2.Add(mole2);
			mole2.Deactivate();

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
			// With 0.15, a bomb has 0.15 chance and each mole kind 0.85 × 0.5 = 0.425.
			if (Random.Range(0.0f,1.0f) < bombSpawnPercentage)
			{
				SpawnBomb();
			}
			else if (Random.Range(0.0f,1.0f) < 0.5f)
			{
				SpawnMole1();
			}
			else
			{
				SpawnMole2();
			}
			
			timeSinceLastSpawn = 0.0f;
			timeForNextSpawn = Random.Range(timeBetweenSpawnsMin,timeBetweenSpawnsMax);
		}
	}
	
	void SpawnMole1()
	{
		bool needsToCreate = true;
		
		// The new instance is added only after the loop ends, so the list isn't modified during
		// enumeration.
		foreach (MoleBehaviour mole in cachedMoles1)
		{
			if (mole.IsActive() == false)
			{
				mole.transform.position = GetRandomPosition();
				mole.Activate();
				needsToCreate = false;
				break;
			}
		}
		
		if (needsToCreate)
		{
			MoleBehaviour mole = Instantiate(prefab_mole1) as MoleBehaviour;
			cachedMoles1.Add(mole);
			mole.transform.position = GetRandomPosition();
			mole.Activate();
		}
	}
	
	void SpawnMole2()
	{
		bool needsToCreate = true;
		
		foreach (MoleBehaviour mole in cachedMoles2)
		{
			if (mole.IsActive() == false)
			{
				mole.transform.position = GetRandomPosition();
				mole.Activate();
				needsToCreate = false;
				break;
			}
		}
		
		if (needsToCreate)
		{
			MoleBehaviour mole = Instantiate(prefab_mole2) as MoleBehaviour;
			cachedMoles2.Add(mole);
			mole.transform.position = GetRandomPosition();
			mole.Activate();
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
		// Needs at least one spawn point; probing begins at a random index and wraps forward.
		int index = Random.Range(0,spawnPoints.Length);
		int numberSearched = 0;
		
		while ((spawnTimes[index] + timeSpawnPointInvalid) > Time.timeSinceLevelLoad)
		{
			index = (index + 1) % spawnPoints.Length;
			numberSearched++;
			
			// If all points are busy the search gives up after Length + 1 steps and reuses the
			// current point.
			if (numberSearched > spawnPoints.Length)
			{
				Debug.LogWarning("took to many tries!");
				break;
			}
		}
		
		// Marks the point so it is skipped for the next timeSpawnPointInvalid seconds.
		spawnTimes[index] = Time.timeSinceLevelLoad;
		
		return spawnPoints[index].transform.position;
	}
}
