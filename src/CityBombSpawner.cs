/*
 * Spawns bombs at city positions, preferring living cities, and starts each bomb itself right
 * after spawning it.
 */
using UnityEngine;

public class CityBombSpawner : Spawner 
{
	public bool multiplayer;

	protected override Vector3 GetRandomPosition ()
	{
		var cities = GameObject.FindGameObjectsWithTag("Target");
		// Walks the cities in a circle from a random start and returns the first living one; if
		// none is alive, the last city visited is used, and with no cities at all the origin is
		// used.
		int startIndex = Random.Range(0,cities.Length);
		for(int i = 0; i < cities.Length; i++)
		{
			var city = cities[startIndex];
			var cityBehaviour = city.GetComponent<CityBehaviour>();
			if(cityBehaviour.IsAlive() || i == cities.Length - 1)
			{
				return city.transform.position;
			}
			startIndex = (startIndex + 1) % cities.Length;
		}
		return new Vector3(0,0,0);
	}
	
	protected override void OnDrawGizmos ()
	{
	}

	protected override Transform SpawnPrefab()
	{
		Transform instance = base.SpawnPrefab();

		var cityBomb = instance.GetComponent<CityBombBehaviour>();
		// A bomb made here is never activated, so its countdown and appearing are started here.
		cityBomb.Initialize();

		if(multiplayer)
		{
			// In multiplayer, bombs show no floating score numbers.
			cityBomb.floatingNumbersPrefab = null;
		}

		return instance;
	}
}
