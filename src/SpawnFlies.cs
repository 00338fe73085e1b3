/*
 * Spawns fly, bomb, golden-fly and power-up prefabs at random points on a circle of radius 10
 * around the origin, each from its own coroutine started in Start. It needs a GameObject named
 * "Timer" carrying TimeRemaining, which sets the pace of spawns and stops them all once the game
 * is done.
 */
using UnityEngine;
using System.Collections;

public class SpawnFlies : MonoBehaviour {
	
	public Transform flyPrefab;
	public Transform bombPrefab;
	public Transform goldFlyPrefab;
	public Transform powerupPrefab;
	public float timeBetweenSpawnsBeginMin = 2,
		timeBetweenSpawnsBeginMax = 4,
		timeBetweenSpawnsEndMin = 0,
		timeBetweenSpawnsEndMax = 1,
		timeBetweenBombsMin = 10,
		timeBetweenBombsMax = 20,
		timeBeforeGoldenFliesSpawn = 60,
		timeBetweenGoldenFliesMin = 30,
		timeBetweenGoldenFliesMax = 40,
		timeBeforePowerupsSpawn = 30,
		timeBetweenPowerupsMin = 15,
		timeBetweenPowerupsMax = 30;
	private int numberOfGoldenFliesSpawn;
	public int totalNumberOfGoldenFlies = 3;
	
	private TimeRemaining timer;
	// Use this for initialization
	void Start () {
		GameObject timerObj = GameObject.Find("Timer");
		this.timer = timerObj.GetComponent<TimeRemaining>();
		numberOfGoldenFliesSpawn = 0;

		StartCoroutine(FlySpawner());
		StartCoroutine(BombSpawner());
		StartCoroutine(GoldenFlySpawner());
		StartCoroutine(PowerupSpawner());
		
	}
	
	// Update is called once per frame
	void Update () {
		if (this.timer.IsGameDone()) {
			StopAllCoroutines();
		}
	}

	private IEnumerator FlySpawner() {
		while (true) {
			SpawnFly();
			// The gap shrinks with progress: at 0.5 with the defaults, min is 1 and max is 2.5.
			float min = Mathf.Lerp(timeBetweenSpawnsBeginMin, timeBetweenSpawnsEndMin, timer.GetGameProgress());
			float max = Mathf.Lerp(timeBetweenSpawnsBeginMax, timeBetweenSpawnsEndMax, timer.GetGameProgress());
			yield return new WaitForSeconds(Random.Range(min, max));
		}
	}

	private IEnumerator BombSpawner() {
		while (true) {
			// The wait comes first, so no bomb spawns at the start.
			yield return new WaitForSeconds(Random.Range(timeBetweenBombsMin, timeBetweenBombsMax));
			SpawnBomb();
		}
	}

	private IEnumerator GoldenFlySpawner() {
		yield return new WaitForSeconds(timeBeforeGoldenFliesSpawn);
		while (true) {
			SpawnGoldFly();
			// The count is checked after spawning, so exactly totalNumberOfGoldenFlies appear; a
			// value of 0 still gives one.
			if (numberOfGoldenFliesSpawn >= totalNumberOfGoldenFlies) {
				break;
			}
			yield return new WaitForSeconds(Random.Range(timeBetweenGoldenFliesMin, timeBetweenGoldenFliesMax));
		}
	}

	private IEnumerator PowerupSpawner() {
		yield return new WaitForSeconds(timeBeforePowerupsSpawn);
		while (true) {
			// The first power-up comes after the delay plus one gap: 30 + 15 to 30 = 45 to 60 s.
			yield return new WaitForSeconds(Random.Range(timeBetweenPowerupsMin, timeBetweenPowerupsMax));
			SpawnPowerup();
		}
	}

	private void SpawnFly() {
		
		Instantiate(flyPrefab, GetRandomPosition(), Quaternion.identity);
	}

	private void SpawnBomb() {
		
		Instantiate(bombPrefab, GetRandomPosition(), Quaternion.identity);
	}

	private void SpawnGoldFly() {
		
		Instantiate(goldFlyPrefab, GetRandomPosition(), Quaternion.identity);
		this.numberOfGoldenFliesSpawn++;
	}
	
	private void SpawnPowerup() {
		Instantiate (powerupPrefab, GetRandomPosition(), Quaternion.identity);
	}

	private Vector3 GetRandomPosition() {
		Vector3 random = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f,1f));
		// Normalizing then scaling by 10 puts the point on the circle on the y = 0 plane.
		random.Normalize();
		random *= 10;
		return random;
	}
}
