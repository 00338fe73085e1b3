/*
 * Spawns burgers at the spawner's position, on the ground plane.
 */
using UnityEngine;
using System.Collections;

public class BurgerSpawner : Spawner
{

	public BurgerBehaviour burger;
	public float distanceForNewSpawn = 1f;
	
	public Transform lastSpawnedObject;
	
	/// <summary>
	/// Spawn pattern.
	/// </summary>
	protected override IEnumerator SpawnRoutine()
	{
		yield return new WaitForSeconds(initialWait);
		lastSpawnedObject = SpawnPrefab();
		while(true)
		{
			// A missing object (the last burger was destroyed) is logged and spawned anew.
			if(!lastSpawnedObject)
			{
				Debug.LogError("cannot instatiate object");
				lastSpawnedObject = SpawnPrefab();
			}
			burger = lastSpawnedObject.GetComponent<BurgerBehaviour>();
			Vector3 lastBurgerPosition = lastSpawnedObject.position;
			Vector3 currentPosition = transform.position;
			// Distance is measured on the ground plane only, ignoring height.
			lastBurgerPosition.y = currentPosition.y = 0;
			float sqDistance = (lastBurgerPosition - currentPosition).sqrMagnitude;
			// A new burger is spawned only after the last one has been moved more than
			// distanceForNewSpawn away and released; the half-second wait then spaces the spawns.
			if(sqDistance > distanceForNewSpawn * distanceForNewSpawn && !burger.dragging)
			{
				lastSpawnedObject = SpawnPrefab();
				yield return new WaitForSeconds(.5f);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Spawn prefab.
	/// </summary>
	protected override Transform SpawnPrefab () {
		
		Transform obj = base.SpawnPrefab();
		Vector3 pos = transform.position;
		// Height is forced to 0 so spawned burgers sit on the ground plane whatever the spawner's
		// height.
		pos.y = 0f;
		obj.position = pos;
		return obj;
	}

}
