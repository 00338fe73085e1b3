/*
 * Runs a two-city match whose end is decided by a city dying, not by score. Each frame it checks
 * both cities and, once one is no longer alive while the game is still running, it names the other
 * player's ID as winner and ends the game.
 */
using UnityEngine;

public class MissileDefenderGameMP : GameController
{
	private CityBehaviourMP[] cities;

	public override void Start()
	{
		base.Start();

		cities = new CityBehaviourMP[2];
		// Needs one object with each tag carrying CityBehaviourMP; otherwise these lookups fail.
		cities[0] = GameObject.FindGameObjectWithTag("Target").GetComponent<CityBehaviourMP>();
		cities[1] = GameObject.FindGameObjectWithTag("AlternativeTarget").GetComponent<CityBehaviourMP>();
	}

	public override void Update()
	{
		base.Update();

		foreach( CityBehaviourMP city in cities )
		{
			if (!city.IsAlive() && !gameOver )
			{
				IngameMenuMP ingameMenu = ESUtilities.GetObjectOfType<IngameMenuMP>(false);
				ingameMenu.isResultBasedOnScore = false;
				// The owner of the city that died loses, so the other player wins.
				ingameMenu.winningPlayerID = 1 - city.playerID;

				SetGameOver(true);
			}
		}
	}
}
