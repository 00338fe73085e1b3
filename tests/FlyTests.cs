/*
 * Drives the fly level through the Host and Scene harness. Play resets the scene, seeds Random,
 * registers and loads a FlyLevel builder, and shortens the round. It also lets a test tune the
 * SpawnFlies before the start click. Each test then advances time with Host.Run or Host.Step and
 * asserts on scores, texts, effects and which objects are active.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class FlyTests
{
	/// <summary>
	/// The exact type check leaves out bombs, golden flies, power-ups and two-player flies, which
	/// All also returns as FlyBehaviour.
	/// </summary>
	static FlyBehaviour[] Flies() { return All<FlyBehaviour>().Where(f => f.IsActive() && f.GetType() == typeof(FlyBehaviour)).ToArray(); }

	/// <summary>Loads the level with a short round, lets the test set up the spawner and starts the game with a click.</summary>
	static void Play(System.Action build, float time = 4, System.Action<SpawnFlies> setup = null)
	{
		Scene.Reset();
		// A fixed seed gives the same spawns on every run, so the mode test can count on all three
		// modes appearing.
		Random.seed = 3;
		Host.RegisterLevel(FlyLevel.Name, build);
		Host.LoadLevel(FlyLevel.Name);
		// Overrides the 60 seconds the build sets; with 4, the timer reads 0:03 one second later
		// and the game ends after four seconds.
		Find<TimeRemaining>().totalTime = time;
		if (setup != null) setup(Find<SpawnFlies>());
		Host.Click(new Vector3(400, 300, 0));
	}

	[Fact]
	public void ClickingAFlyScoresItAndTheTimeEndsTheGame()
	{
		Play(FlyLevel.Build);
		GameController game = Find<GameController>();
		Assert.True(game.gameStarted);
		Host.Run(1);
		TimeRemaining timer = Find<TimeRemaining>();
		Assert.Equal("0:03", timer.timeText.text);
		FlyBehaviour fly = Flies().First();
		Scene.ClickAt(fly.transform.position);
		ScoreManager score = Find<ScoreManager>();
		Assert.Equal(fly.scoreValue, score.GetScore());
		Assert.Equal("10", score.scoreText3D.GetComponent<TextMesh>().text);
		Assert.False(fly.gameObject.active);
		Assert.Equal("10", Find<FloatingNumbersBehaviour>().GetComponentInChildren<TextMesh>().text);
		Host.Run(3);
		Assert.True(game.IsGameOver());
		Assert.Equal("0:00", timer.timeText.text);
		Host.Step(2);
		IngameMenu menu = Find<IngameMenu>();
		Assert.True(menu.gameOverText.renderer.enabled);
		Assert.Contains(fly.scoreValue.ToString(), menu.gameOverText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SpawnedFliesFlyTheirModesAndArePooledOutOfRange()
	{
		Play(FlyLevel.Build, 10, s =>
		{
			// A fixed spawn gap, speed and loop timing keep the paths comparable, and
			// outOfGameRange 11 makes flies leave range within the test.
			s.timeBetweenSpawnsBeginMin = s.timeBetweenSpawnsBeginMax = 0.2f;
			FlyBehaviour prefab = s.flyPrefab.GetComponent<FlyBehaviour>();
			prefab.velocityMin = prefab.velocityMax = 10;
			prefab.timeBetweenLoopsMin = prefab.timeBetweenLoopsMax = 0.3f;
			prefab.loopSpeed = 3;
			prefab.outOfGameRange = 11;
		});
		Host.Run(1.2f);
		FlyBehaviour[] flies = Flies();
		System.Action<FlyBehaviour[]> fly = some =>
		{
			var paths = some.Select(f => new System.Collections.Generic.List<Vector3> { f.transform.position }).ToArray();
			for (int frame = 0; frame < 60; frame++)
			{
				Host.Step();
				for (int i = 0; i < some.Length; i++) if (some[i].gameObject.active) paths[i].Add(some[i].transform.position);
			}
			// Once made distinct and sorted, the modes must be exactly these three, so each
			// tracked group holds at least one fly of every mode.
			Assert.Equal(new[] { FlyBehaviour.Mode.sineWave, FlyBehaviour.Mode.loop, FlyBehaviour.Mode.curve }, some.Select(f => f.mode).Distinct().OrderBy(m => m));
			for (int i = 0; i < some.Length; i++)
			{
				// Only a looping fly turns back against its way.
				var p = paths[i];
				// A frame step whose dot product with the net displacement is negative moves
				// backwards; the assert requires such a step for loop mode and forbids it for the
				// other modes.
				Assert.Equal(some[i].mode == FlyBehaviour.Mode.loop, Enumerable.Range(1, p.Count - 1).Any(k => Vector3.Dot(p[k] - p[k - 1], p.Last() - p[0]) < 0));
				Assert.Equal(some[i].transform.position + some[i].shadowOffset, some[i].shadowTransform.position);
			}
		};
		fly(flies);
		Host.Run(1.5f);
		FlyBehaviour[] pooled = flies.Where(f => f.mode != FlyBehaviour.Mode.loop).ToArray();
		Assert.All(pooled, f => Assert.False(f.gameObject.active));
		// Taken again from the pool, as a pool would: placed at the edge and activated; they fly their new modes.
		foreach (FlyBehaviour f in pooled) { f.transform.position = new Vector3(0, 0, -8); f.Activate(); }
		fly(pooled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AHitShowsTheSwatAndADeathEffectThatKeepsTheFlyBusyAndARisingNumber()
	{
		Play(FlyLevel.Build);
		Host.Run(1);
		FlyBehaviour fly = Flies().First();
		Vector3 at = fly.transform.position;
		Host.mousePosition = Scene.OnScreen(at);
		// The button is held for a single frame instead of clicked, so the swat, the death effect
		// and the number can be checked while they play.
		Host.mouseButtons[0] = true;
		Host.Step();
		Host.mouseButtons[0] = false;
		SwatEffectBehaviour swat = All<SwatEffectBehaviour>().Single(s => s.renderer.enabled);
		Assert.True((swat.transform.position - at).magnitude < 0.01f);
		FlyDeathParticleBehaviour death = All<FlyDeathParticleBehaviour>().Single(p => p.playing);
		Assert.True(death.renderer.enabled);
		Assert.True((death.transform.position - at).magnitude < 0.2f);
		// The fly still counts as active while its GameObject is hidden, and stops counting by the
		// time the death effect ends half a second later.
		Assert.True(fly.IsActive() && !fly.gameObject.active);
		FloatingNumbersBehaviour number = Find<FloatingNumbersBehaviour>();
		float y = Scene.OnScreen(number.transform.position).y;
		Host.Run(0.5f);
		Assert.False(swat.renderer.enabled);
		Assert.False(death.renderer.enabled || fly.IsActive());
		Assert.True(Scene.OnScreen(number.transform.position).y > y + 5);
		Host.Run(0.6f);
		// A destroyed Unity object converts to false, so this checks that the number is gone 1.1
		// seconds after the hit.
		Assert.False(number);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGoldenFlyNeedsItsClicksAndAPowerUpClearsEveryFly()
	{
		Play(FlyLevel.Build, 10, s =>
		{
			// Golden flies and power-ups start after 0.5 seconds and other spawns come every 0.5
			// seconds, so by 1.6 seconds both special objects and more than four flies exist.
			s.timeBeforeGoldenFliesSpawn = s.timeBeforePowerupsSpawn = 0.5f;
			s.timeBetweenPowerupsMin = s.timeBetweenPowerupsMax = 1;
			s.timeBetweenSpawnsBeginMin = s.timeBetweenSpawnsBeginMax = s.timeBetweenBombsMin = s.timeBetweenBombsMax = 0.5f;
		});
		Host.Run(1.6f);
		ScoreManager score = Find<ScoreManager>();
		GoldenFlyBehaviour golden = Find<GoldenFlyBehaviour>();
		Scene.ClickAt(golden.transform.position);
		// The first click on the golden fly scores nothing and leaves it alive; the second click
		// scores its value and destroys it.
		Assert.Equal(0, score.GetScore());
		Assert.True(golden);
		Scene.ClickAt(golden.transform.position);
		Assert.Equal(golden.scoreValue, score.GetScore());
		Assert.False(golden);
		FlySwatterPowerUpBehaviour powerUp = Find<FlySwatterPowerUpBehaviour>();
		Assert.Equal(new Color(0.5f, 0, 0, 1), powerUp.childTransform.renderer.material.color);
		FlyBehaviour[] flies = All<FlyBehaviour>();
		Assert.True(flies.Length > 4);
		Scene.ClickAt(powerUp.transform.position);
		Assert.All(flies, f => Assert.False(f.gameObject.active));
		Assert.False(powerUp);
		// flies holds every FlyBehaviour, including bombs worth -50 and the power-up itself, so
		// the expected score sums all their values plus the golden fly scored before.
		Assert.Equal(flies.Sum(f => f.scoreValue) + golden.scoreValue, score.GetScore());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ATwoPlayerFlyScoresForItsOwnPlayer()
	{
		Play(FlyLevel.BuildMP);
		Host.Run(1);
		Scene.ClickAt(Find<MultiplayerFlyBehaviour>().transform.position);
		ScoreManager score = Find<ScoreManager>();
		Assert.Equal(new[] { 0f, 10f }, new[] { score.GetScore(0), score.GetScore(1) });
		Assert.Empty(Host.errors);
	}
}
