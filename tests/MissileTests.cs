/*
 * Drives the missile-defence level through the simulated Host, one frame per Host.Step, and checks
 * rockets, bombs, cities, score, sound and time scale. Start resets the scene and applies the
 * MissileLevel defaults, then each test's overrides. It then loads the level, lets a callback edit
 * the cities and clicks to begin play. StepUntil advances frames until a condition holds or a
 * frame budget runs out, and each test asserts on what the scene holds at that point.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class MissileTests
{
	/// <summary>
	/// Keeps only components whose runtime type is exactly T, so a subclass instance is not counted
	/// under its base type and each kind of rocket is counted apart.
	/// </summary>
	static T[] Active<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(r => r.GetType() == typeof(T)).ToArray(); }
	static CityBehaviour[] Cities() { return GameObject.FindGameObjectsWithTag("Target").Select(c => c.GetComponent<CityBehaviour>()).ToArray(); }
	static ScoreManager Score() { return Find<ScoreManager>(); }

	/// <summary>Loads a level with the given settings and starts the game with a click.</summary>
	static void Start(Action build, Action<CityBehaviour[]> before = null, Action settings = null)
	{
		Scene.Reset();
		// Defaults run after the reset and before the settings callback, so a test's overrides
		// win; all of this happens before the level is built.
		MissileLevel.Defaults();
		// A fixed seed makes spawns and timings repeat from run to run, and the exact counts and
		// scores below depend on that.
		UnityEngine.Random.seed = 1;
		if (settings != null) settings();
		Host.RegisterLevel("Missile", build);
		Host.LoadLevel("Missile");
		// One step lets the loaded objects start, so the cities exist for the callback and can be
		// edited before the click that starts play.
		Host.Step();
		if (before != null) before(Cities());
		Host.Click(new Vector3(400, 300, 0));
	}

	/// <summary>
	/// Holds P for one frame and then releases it for one frame; the tests call this once to pause
	/// and again to resume.
	/// </summary>
	static void Pause() { Host.keys.Add(KeyCode.P); Host.Step(); Host.keys.Remove(KeyCode.P); Host.Step(); }

	static bool StepUntil(Func<bool> done, float seconds = 20)
	{
		// Runs at most seconds × 60 frames, so 2 seconds gives 120 steps. The final check is
		// returned, so the caller's assert fails if the budget ran out.
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		return done();
	}

	[Fact]
	public void WavesSendRocketsThatClicksKillWithACombo_AndTheNextWaveHitsACity()
	{
		Start(MissileLevel.Build);
		AudioSource sounds = Find<AudioController>().audioAudioSource;
		// At 0.15 s one rocket is out and no sound has played; by 0.5 s a second rocket has come,
		// with the Enter sound.
		Host.Run(0.15f);
		Assert.Single(Active<RocketBehaviour>());
		Assert.Null(sounds.lastPlayed);
		Host.Run(0.35f);
		Assert.Equal("Enter", sounds.lastPlayed.name);
		RocketBehaviour[] rockets = Active<RocketBehaviour>();
		Assert.Equal(2, rockets.Length);
		Assert.Empty(Active<AgileRocketBehaviour>());
		foreach (RocketBehaviour rocket in rockets) Scene.ClickAt(rocket.transform.position);
		// Combo trace: the first kill scores 10 at multiplier 1 and raises it to 1.05, so the
		// second kill scores 10.5 and leaves the multiplier at 1.1.
		Assert.Equal(10 + 10.5f, Score().GetScore(), 3);
		Assert.Equal(1.1f, Score().GetMultiplier(), 3);
		Assert.All(rockets, r => Assert.False(r.gameObject.active));
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(FloatingNumbersBehaviour)).Length);
		// A click on empty ground breaks the combo and puts the multiplier back to 1.
		Scene.ClickAt(new Vector3(0, 0, 2));
		Assert.Equal(1f, Score().GetMultiplier());
		Assert.True(StepUntil(() => Active<AgileRocketBehaviour>().Length == 1, 2));
		// A health below 3 marks the first hit on any city. The struck city is then at 2, with
		// only its first building switched off.
		Assert.True(StepUntil(() => Cities().Any(c => c.health < 3), 8));
		CityBehaviour hit = Cities().Single(c => c.health == 2);
		Assert.False(hit.buildings[0].enabled);
		Assert.True(hit.buildings[1].enabled);
		Host.Step(10);
		// Ten frames after the hit, the city's explosion is being drawn.
		Assert.True(hit.hamburgerExplosion.instances[0][0].childTransform.renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(1, 30f, "Defeat")]
	[InlineData(3, 1.5f, "Victory")]
	public void TheGameEndsInDefeatWhenEveryCityIsLostOrInVictoryWhenTheTimeRunsOut(int health, float time, string sound)
	{
		// Health 1 over 30 s lets the rockets destroy every city first, which gives Defeat. Health
		// 3 over 1.5 s leaves cities standing when time runs out, which gives Victory.
		Start(MissileLevel.Build, null, () => { MissileLevel.cityHealth = health; MissileLevel.time = time; MissileLevel.rockets = 3; });
		MissleDefenderGame game = Find<MissleDefenderGame>();
		// The extra second of budget covers the victory case, which ends on the timer.
		Assert.True(StepUntil(() => game.IsGameOver(), time + 1));
		Host.Step(2);
		Assert.Equal(sound, Find<AudioController>().audioAudioSource.lastPlayed.name);
		Assert.Equal(sound == "Victory", Cities().Any(c => c.IsAlive()));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void RocketsOnlyGoForLivingCities()
	{
		// Cities 0 and 1 are emptied after the first step and before the click, so only the third
		// city can draw rockets.
		Start(MissileLevel.Build, cities => cities[0].health = cities[1].health = 0);
		CityBehaviour living = Cities()[2];
		Assert.True(StepUntil(() => living.health == 1, 6));
		Assert.All(Cities().Take(2), c => Assert.Equal(0, c.health));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ARocketTheCacheSendsAgainCurvesInFromANewHeadingToo()
	{
		Start(MissileLevel.BuildMP, null, () => MissileLevel.cityHealth = 3);
		RocketBehaviour rocket = null;
		Assert.True(StepUntil(() => (rocket = Active<RocketBehaviour>().FirstOrDefault()) != null, 1));
		// The rocket goes inactive when its run ends and becomes active again when the cache sends
		// it back out.
		Assert.True(StepUntil(() => !rocket.gameObject.active, 6));
		Assert.True(StepUntil(() => rocket.gameObject.active, 2));
		Host.Step();
		Vector3 straight = GameObject.FindGameObjectWithTag(rocket.targetName).transform.position - rocket.transform.position;
		// One frame after it returns, its heading is more than 1 degree off the straight line to
		// its target, so it curves in rather than flying straight.
		Assert.True(Quaternion.Angle(rocket.transform.rotation, Quaternion.LookRotation(straight)) > 1);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnInsideSpawnIsMovedOutOfTheNoSpawnAreaOnTheScreenPlane()
	{
		// Speed 0 keeps each rocket where it spawned, so its position is its spawn point.
		Start(MissileLevel.Build, null, () => { MissileLevel.noSpawnArea = true; MissileLevel.speed = 0; MissileLevel.rockets = 8; });
		Host.Run(3);
		RocketBehaviour[] rockets = Active<RocketBehaviour>();
		Assert.Equal(8, rockets.Length);
		// 7.5 is the camera's orthographic half-height in z, and 10 matches 7.5 × 800/600 for a
		// screen centred at (400, 300). The 0.001 slack absorbs float rounding.
		Assert.All(rockets, r => Assert.True(Mathf.Abs(r.transform.position.x) >= 9.999f || r.transform.position.z >= 7.499f, r.transform.position.ToString()));
	}

	[Fact]
	public void TheInstaKillPowerUpClearsEveryRocketAndBombForTheirScore()
	{
		Start(MissileLevel.Build, null, () => MissileLevel.bombWait = 0.2f);
		Host.Run(0.5f);
		Assert.Equal(2, Active<RocketBehaviour>().Length);
		Assert.Single(Active<CityBombBehaviour>());
		MissleDefenderPowerUp powerUp = Find<MissleDefenderPowerUp>();
		Scene.ClickAt(powerUp.transform.position);
		Assert.Empty(Active<RocketBehaviour>());
		Assert.Empty(Active<CityBombBehaviour>());
		// Score trace: the rockets give 10 and 10.5 as in the combo, then the bomb gives 15 at the
		// 1.1 multiplier they leave, 37 in all.
		Assert.Equal(10 + 10.5f + 15 * 1.1f, Score().GetScore(), 3);
		// Unity's bool conversion is false once the power-up object has been destroyed.
		Assert.False(powerUp);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSlowDownPowerUpRampsTimeDownAndBack_AndHoldsWhilePaused()
	{
		// waveDelay 100 keeps rockets away, so only the power-up acts on the time scale.
		Start(MissileLevel.Build, null, () => MissileLevel.waveDelay = 100);
		MissleDefenderPowerUp powerUp = Find<MissleDefenderPowerUp>();
		powerUp.mode = MissleDefenderPowerUp.PowerUpMode.SlowDown;
		Scene.ClickAt(powerUp.transform.position);
		Assert.False(powerUp.childTransform.renderer.enabled);
		Pause();
		// While paused, the time scale stays 0 even with the slow-down in effect.
		Host.Step(5);
		Assert.Equal(0f, Time.timeScale);
		Pause();
		Host.Run(0.6f);
		// Trace: 0.6 s after resuming, the scale has ramped down to 0.5. After 2.1 s more it is
		// partway back up. Pausing holds it at 0, and one second after resuming it is back to 1.
		Assert.Equal(0.5f, Time.timeScale);
		Host.Run(2.1f);
		Assert.InRange(Time.timeScale, 0.51f, 0.99f);
		Pause();
		Host.Step(5);
		Assert.Equal(0f, Time.timeScale);
		Pause();
		Host.Run(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ARepeatedWaveSendsItsWholeCountAgain_AndABombRemovedWhileGrowingGrowsFullyWhenReused()
	{
		WaveBehaviour wave = null;
		Start(() =>
		{
			MissileLevel.Build();
			GenericGameBehaviour bomb = Find<CityBombSpawner>().prefab.GetComponent<CityBombBehaviour>();
			// The cache and the only wave now hold just the bomb prefab, so every spawn is a bomb
			// and removed bombs return through the cache.
			Find<WaveSpawnerCache>().prefabsToCache = new[] { bomb };
			WaveSpawnerBehaviour spawner = Find<WaveSpawnerBehaviour>();
			wave = spawner.waves[0];
			wave.prefabsToSpawn = new[] { bomb };
			spawner.waves = new[] { wave };
		});
		int removed = 0;
		// For up to 240 frames, clicks every active bomb each frame until four are removed, which
		// is two waves of two bombs.
		for (int i = 0; i < 240 && removed < 4; i++)
		{
			Host.Step();
			foreach (CityBombBehaviour bomb in Active<CityBombBehaviour>()) { Scene.ClickAt(bomb.transform.position); removed++; }
			// An odd count means only half a wave has been removed, so the wave must not yet be
			// done.
			Assert.False(wave.done && removed % 2 == 1, "a wave of two bombs done after one");
		}
		Assert.Equal(4, removed);
		CityBombBehaviour reused = null;
		Assert.True(StepUntil(() => (reused = Active<CityBombBehaviour>().FirstOrDefault()) != null, 1));
		Host.Run(0.6f);
		// A bomb taken from the pool has grown to full scale after 0.6 s, even if it was removed
		// mid-growth on its earlier use.
		Assert.Equal(Vector3.one, reused.childTransform.localScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WithoutAGameControllerTheWavesStartAtOnceAndHitACity()
	{
		Start(() =>
		{
			MissileLevel.Build();
			// Both objects are removed inside the build, before the level starts, so the waves
			// must begin without them.
			UnityEngine.Object.DestroyImmediate(Find<MissleDefenderGame>().gameObject);
			UnityEngine.Object.DestroyImmediate(Find<IngameMenu>().gameObject);
		});
		Assert.True(StepUntil(() => Cities().Any(c => c.health < 3), 8));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BombsComeAfterTheInitialWaitOnALivingCity_ScoreOnceWhenClicked_AndDetonateOtherwise()
	{
		Start(MissileLevel.Build, cities => cities[0].health = cities[1].health = 0, () => { MissileLevel.waveDelay = 100; MissileLevel.bombWait = 0.5f; });
		Host.Run(0.4f);
		Assert.Empty(Active<CityBombBehaviour>());
		// 0.4 s is before the 0.5 s bomb wait ends and 0.6 s is after it, so exactly one bomb
		// appears, placed on the living city.
		Host.Run(0.2f);
		CityBombBehaviour bomb = Active<CityBombBehaviour>().Single();
		CityBehaviour living = Cities()[2];
		Assert.Equal(living.transform.position, bomb.transform.position);
		Scene.ClickAt(bomb.transform.position);
		// The clicked bomb scores 15, once, at multiplier 1.
		Assert.Equal(15f, Score().GetScore());
		Assert.False(bomb.gameObject.active);
		Host.Run(2);
		bomb = Active<CityBombBehaviour>().Single();
		Host.Run(3.1f);
		// A second bomb comes within 2 s. Left alone for 3.1 s, it is destroyed and costs the city
		// one health and its first building.
		Assert.False(bomb);
		Assert.Equal(2, living.health);
		Assert.False(living.buildings[0].enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwoPlayers_EachSidesRocketsAttackItsCity_AndTheFirstCityLostDecidesTheWinner()
	{
		// With health 1, the first hit on either city ends the game.
		Start(MissileLevel.BuildMP, null, () => MissileLevel.cityHealth = 1);
		MissileDefenderGameMP game = Find<MissileDefenderGameMP>();
		Assert.True(StepUntil(() => game.IsGameOver(), 6));
		// Sorting by playerID makes index 0 player 0's city.
		CityBehaviourMP[] cities = Active<CityBehaviourMP>().OrderBy(c => c.playerID).ToArray();
		Assert.True(cities[0].IsAlive());
		Assert.False(cities[1].IsAlive());
		Host.Step(2);
		IngameMenuMP menu = Find<IngameMenuMP>();
		// Player 0 winning shows as "Player 1", so labels count from one. The ?? guards a text
		// that was never set.
		Assert.Equal("Player 1 wins!", menu.winningPlayerAnchor.GetComponent<TextMesh>().text);
		Assert.DoesNotContain("Player 2", menu.playerScoresAnchor.GetComponent<TextMesh>().text ?? "");
		Assert.Empty(Host.errors);
	}
}
