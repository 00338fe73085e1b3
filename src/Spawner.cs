using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns prefab in its box (its lossyScale centred on its position): once the game has started
/// it waits initialWait seconds, then spawns every timeBetweenSpawns seconds until game over.
/// </summary>
public class Spawner : MonoBehaviour
{
	public Transform prefab;
	public float initialWait = 1f;
	public float timeBetweenSpawns = 5f;
	
	private GameController gameController;
	
	private void Start()
	{
		gameController = ESUtilities.GetObjectOfType<GameController>(false);
		StartCoroutine(SpawnRoutine());
	}
	
	protected virtual IEnumerator SpawnRoutine()
	{
		// Without a GameController spawning starts at once and never stops.
		while(gameController && !gameController.gameStarted)
		{
			yield return null;
		}
		yield return new WaitForSeconds(initialWait);
		while(!gameController || !gameController.IsGameOver())
		{
			SpawnPrefab();
			yield return new WaitForSeconds(timeBetweenSpawns);
		}
	}
	
	protected virtual Transform SpawnPrefab()
	{
		return Instantiate(prefab, GetRandomPosition(), Quaternion.identity) as Transform;
	}
	
	protected virtual Vector3 GetRandomPosition()
	{
		Vector3 half = transform.lossyScale * 0.5f;
		return MathHelper.RandomVectorBetween(transform.position - half, transform.position + half);
	}
	
	protected virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, transform.lossyScale);
	}
}
