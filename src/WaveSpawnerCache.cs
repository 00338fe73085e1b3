using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool: numberOfPrefabsToCache deactivated instances per prefab are created at Start, and
/// the pool grows when none is free.
/// </summary>
public class WaveSpawnerCache : MonoBehaviour 
{
	//pre-cache
	public GenericGameBehaviour[] prefabsToCache;
	private List<GenericGameBehaviour>[] cachedPrefabs;
	public int numberOfPrefabsToCache = 16; //per prefab

	// Use this for initialization
	private void Start () 
	{
		//one array for each different prefab
		cachedPrefabs = new List<GenericGameBehaviour>[prefabsToCache.Length];
		
		for(int i=0; i < cachedPrefabs.Length; i++)
		{
			cachedPrefabs[i] = new List<GenericGameBehaviour>();
			
			//store a bunch of instances of all our different prefab variants 
			for(int j=0; j < numberOfPrefabsToCache; j++)
			{
				GenericGameBehaviour cachedGameObject = Instantiate(prefabsToCache[i]) as GenericGameBehaviour;
				cachedGameObject.Deactivate();
				cachedPrefabs[i].Add(cachedGameObject);
			}
		}
	}
	
	public GenericGameBehaviour Spawn(GenericGameBehaviour prefab, Vector3 position)
	{
		GenericGameBehaviour cachedGameObject = null;
		
		// Prefabs are matched by reference; if a prefab is listed twice, the last match wins.
		int prefabIndex = -1;
		
		//find the index of the prefab we want to spawn
		for(int i=0; i < prefabsToCache.Length; i++)
		{
			if(prefab == prefabsToCache[i])
			{
				prefabIndex = i;
			}
		}
		
		// A prefab that is not in the pool is instantiated directly and never tracked, so it is
		// never reused.
		if(prefabIndex == -1)
		{
			Debug.LogError("we dont have this prefab cached! falling back to normal (slow) Instantiate");
			cachedGameObject = Instantiate(prefab, position, Quaternion.identity) as GenericGameBehaviour;
		}
		else
		{
			//all the cached instances of this prefab
			List<GenericGameBehaviour> prefabVariants = cachedPrefabs[prefabIndex];
			
			//find if there is a non-active object (i.e. removed from scene)
			bool noneFound = true;
			foreach(GenericGameBehaviour behaviour in prefabVariants)
			{
				// The first inactive instance is reused; the pool's own deactivation is the only
				// way an instance becomes free again.
				if(behaviour.IsActive() == false)
				{
					cachedGameObject = behaviour;
					noneFound = false;
					break;
				}
			}
			
			//none found, increase cache size
			if(noneFound)
			{
				Debug.LogWarning("we dont have enough cached entities, increasing cache size");
				cachedGameObject = Instantiate(prefabsToCache[prefabIndex]) as GenericGameBehaviour;
				cachedPrefabs[prefabIndex].Add(cachedGameObject);
			}
		}
		
		//set the position and activate
		cachedGameObject.transform.position = position;
		// The position is set before Activate, so the instance never appears at its old place.
		cachedGameObject.Activate();
		
		return cachedGameObject;
	}
}
