using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ends the game on defeat once every tagged city is dead, and plays the victory sound once when
/// the game ends some other way.
/// </summary>
public class MissleDefenderGame : GameController
{
	private CityBehaviour[] cities;
	public AudioClip missileDefenderVictorySound;
	public AudioClip missileDefenderDefeatSound;
	public float missileDefenderVictoryVolume = 1.0f;
	public float missileDefenderDefeatVolume = 1.0f;
	protected bool victorySoundPlayed = false;
	private CursorBehaviour cursor;

	public override void Start()
	{
		base.Start();

		cursor = ESUtilities.GetObjectOfType<CursorBehaviour>(false);

		GameObject[] citiesObj = GameObject.FindGameObjectsWithTag("Target");

		cities = new CityBehaviour[citiesObj.Length];

		for(int i = 0; i < citiesObj.Length; ++i)
		{
			cities[i] = citiesObj[i].GetComponent<CityBehaviour>();
		}
	}

	public override void Update()
	{
		base.Update();

		// Check whether we're game over
		bool allCitiesDestroyed = true;

		// An empty city array leaves allCitiesDestroyed true, so a scene with no "Target" cities
		// ends in defeat on the first frame.
		foreach(CityBehaviour city in cities)
		{
			if ( city.IsAlive() )
				allCitiesDestroyed = false;
		}

		// Are we defeated?
		if ( allCitiesDestroyed && !gameOver )
		{
			SetGameOver(true);
			audioController.PlaySound(missileDefenderDefeatSound, missileDefenderDefeatVolume);
		}

		// Are we victorious
		// There's code that sets game over to true when all waves are done
		if (IsGameOver(false) && !allCitiesDestroyed && !victorySoundPlayed)
		{
			audioController.PlaySound(missileDefenderVictorySound, missileDefenderVictoryVolume);
			victorySoundPlayed = true;
		}
	}

	public override void LateUpdate()
	{
		base.LateUpdate();

		// Reset multi-button bonus if player does not select anything
		if (Input.GetButtonDown("Click"))
		{
			// A click that selects nothing breaks the combo and drops the score multiplier back to
			// 1.
			List<GenericGameBehaviour> objects = cursor.GetSelection();

			if (objects.Count == 0)
			{
				scoreManager.SetMultiplier(1.0f);
			}
		}
	}
}
