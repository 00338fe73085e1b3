using UnityEngine;
using System;

/// <summary>
/// Wave that sends every rocket at the tag in targetName, so each side can get its own wave.
/// </summary>
public class MissileDefenderWaveMP : WaveBehaviour
{
	public string targetName = "Target";

	protected override void SpawnPrefab()
	{
		// Make sure that we don't attempt to get something from an empty prefab array
		if (prefabsToSpawn.Length == 0)
			return;

		int randomIndex = UnityEngine.Random.Range(0, prefabsToSpawn.Length);
		// The cast returns null if a prefab isn't a RocketBehaviour, and the next line would then
		// fail.
		RocketBehaviour spawnedObject = cache.Spawn(prefabsToSpawn[randomIndex], GetRandomPosition()) as RocketBehaviour;

		spawnedObject.targetName = targetName;

		//disable number spawning in MP.
		spawnedObject.floatingNumbersPrefab = null;

		// The cachedPrefabs list at a given index has to match prefabsToSpawn at the same index.
		cachedPrefabs[randomIndex].Add(spawnedObject);
		started = true;
	}
}
