using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one wave: after spawnDelay it spawns numberOfPrefabsToSpawn instances through the shared
/// cache, then sets done once every instance it spawned is inactive.
/// </summary>
public class WaveBehaviour : MonoBehaviour 
{
	public float timeBeforeNextWaveStarts = 5.0f;		//Wait for x seconds before the next wave starts

	public GenericGameBehaviour[] prefabsToSpawn;
	public float spawnDelay = 1.0f;						//Wait for x seconds before spawning the first prefab

	public float timeBetweenSpawns = 0.1f;				//Time between the individual spawns

	public int numberOfPrefabsToSpawn = 1;				//Number of objects that will be spawned
	public int numberOfPrefabsToCache = 16;				//Number of objects that will be pre-cached.
														//If there are more objects spawned than are pre-cached they will be instantiated.
														//If there are less object cached than the scene needs it will fall back to instantiate
	
	public bool ingoreTimeManipulation = false;
	
	public float updateInterval = 0.25f;				//How often we check to see if the wave is done
	
	public bool done = false;
	
	protected bool started = false;

	//area where the wave will spawn
	protected Vector3 spawnStartPosition;
	protected Vector3 spawnEndPosition;
	public Transform noSpawnArea;
	
	//keep track of what we spawn
	protected List<GenericGameBehaviour>[] cachedPrefabs;
	protected int numberOfPrefabsSpawned = 0;
	
	public WaveSpawnerCache cache;

	protected virtual void Start()
	{
		// An empty array only logs here; SpawnPrefab then returns early, so started never turns
		// true and done is never set.
		if(prefabsToSpawn.Length == 0)
		{
			Debug.LogWarning("no prefabs to spawn!");
		}
		
		//one array for each different prefab
		cachedPrefabs = new List<GenericGameBehaviour>[prefabsToSpawn.Length];
		for(int i=0; i < cachedPrefabs.Length; i++)
		{
			cachedPrefabs[i] = new List<GenericGameBehaviour>();
		}
	}
	
	public virtual void StartWave()
	{
		// The flags and the spawn count are reset so a restarted wave is not reported done before
		// it has spawned its whole count again.
		started = false;
		done = false;
		numberOfPrefabsSpawned = 0;
		
		// The spawn box is the transform's lossy scale centred on its position; a scale of (4,2,0)
		// at the origin gives corners (-2,-1,0) and (2,1,0).
		spawnStartPosition = transform.position - transform.lossyScale * 0.5f;
		spawnEndPosition = transform.position + transform.lossyScale * 0.5f;
		
		StartCoroutine(Spawner());
		
		StartCoroutine(AreWeDoneYet());
	}
	
	protected virtual IEnumerator Spawner()
	{
		// Waits one frame so StartWave returns before the first spawn.
		yield return null;
		
		//keep track of how long we take to spawn the first N things. The wave is not done before the first N things has been spawned
		yield return StartCoroutine(Wait(spawnDelay));
		
		for(int i=0; i < numberOfPrefabsToSpawn; i++)
		{
			SpawnPrefab();
			numberOfPrefabsSpawned++;
			yield return StartCoroutine(Wait(timeBetweenSpawns));
		}
	}
	
	protected virtual void SpawnPrefab()
	{
		if(prefabsToSpawn.Length == 0)
		{
			return;
		}
		
		//call cache and spawn an instance of the prefab
		int index = Random.Range (0, prefabsToSpawn.Length);
		// Every spawned instance is kept per prefab type so AreWeDoneYet can poll it; the lists
		// only grow, and a pooled instance handed out again is added a second time.
		cachedPrefabs[index].Add(cache.Spawn(prefabsToSpawn[index], GetRandomPosition()));
		started = true;
	}

	protected virtual Vector3 GetRandomPosition()
	{
		Vector3 randomPosition = new Vector3(Random.Range(spawnStartPosition.x, spawnEndPosition.x),
											 Random.Range(spawnStartPosition.y, spawnEndPosition.y),
											 Random.Range(spawnStartPosition.z, spawnEndPosition.z));
		
		// Points that land inside noSpawnArea are moved by MathHelper.InverseClampInArea.
		if(noSpawnArea != null)
		{
			randomPosition = MathHelper.InverseClampInArea(randomPosition, noSpawnArea);
		}
		
		return randomPosition;
	}
	
	

	
	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0.3f, 0.3f, 0.8f);
		Gizmos.DrawWireCube(transform.position, transform.lossyScale);
		Gizmos.DrawWireSphere(transform.position - transform.lossyScale*0.5f, 0.5f);
		Gizmos.DrawWireSphere(transform.position + transform.lossyScale*0.5f, 0.5f);
	}

	/// <summary>
	/// Polls every updateInterval seconds. Done is only judged after the first spawn and after the
	/// whole count has been spawned, so a wave cannot finish while spawns are still pending.
	/// </summary>
	protected virtual IEnumerator AreWeDoneYet()
	{
		yield return null;
		
		while(true)
		{
			if(started)
			{
				while(numberOfPrefabsSpawned < numberOfPrefabsToSpawn)
				{
					yield return null;
				}
				
				bool allDestroyed = true;
				
				for(int i=0; i < cachedPrefabs.Length; i++)
				{
					foreach(GenericGameBehaviour behaviour in cachedPrefabs[i])
					{
						if(behaviour.IsActive())
						{
							allDestroyed = false;
						}
					}
				}
				
				done = allDestroyed;
				
				if(done)
				{
					// This also stops Spawner and Wait, and done stays true until StartWave is
					// called again.
					StopAllCoroutines();
				}
			}
			yield return new WaitForSeconds(updateInterval);
		}
	}
	
	
	/// <summary>
	/// With ingoreTimeManipulation the unscaled delta is deltaTime / timeScale; at timeScale 0.5
	/// and deltaTime 0.01 that adds 0.02. At timeScale 0 nothing is added, so the wait does not end
	/// while the game is paused.
	/// </summary>
	protected virtual IEnumerator Wait(float timeToWait)
	{
		float time = 0;
		
		while(time < timeToWait)
		{
			float deltaTime = 0.0f;
			if(ingoreTimeManipulation)
			{
				if(Time.timeScale > float.Epsilon)
				{
					deltaTime = Time.deltaTime/Time.timeScale;
				}
			}
			else
			{
				deltaTime = Time.deltaTime;
			}
			time += deltaTime;
			yield return null;
		}
	}
}
