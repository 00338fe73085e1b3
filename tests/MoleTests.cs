/*
 * Checks the whack-a-mole levels built by MoleLevel: targets rising at spawn points once a click
 * starts play, hits scoring, chests needing several clicks, bombs showing a splash, pooled targets
 * and per-player scores. Load resets the scene with seed 3, loads a level and sets every spawner's
 * chest and bomb chances before play starts. Risen picks a target that can be hit, and the tests
 * click it through the main camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class MoleTests
{
	/// <summary>
	/// A target counts as up while its collider is on.
	/// </summary>
	static MoleBehaviour[] Up() { return All<MoleBehaviour>().Where(m => m.collider.enabled).ToArray(); }
	/// <summary>A target that can be hit: its collider on in two frames (a target taken from the pool has it on until its Start).</summary>
	static MoleBehaviour Risen()
	{
		MoleBehaviour[] up = Up();
		Host.Step();
		// Returns null when no target was up on both frames, so callers check the result before
		// using it.
		return Up().Intersect(up).FirstOrDefault();
	}

	/// <summary>Loads the level and sets the spawn chances of chests and bombs.</summary>
	static T Load<T>(string name, System.Action build, float chests = 0, float bombs = 0) where T : Component
	{
		Scene.Reset();
		Random.seed = 3;
		Host.RegisterLevel(name, build);
		Host.LoadLevel(name);
		// Chances are set after loading and before the first click, on every spawner of either
		// kind. The default 0 leaves plain targets only.
		foreach (SpawnMoles s in All<SpawnMoles>()) { s.treasureChestSpawnPercentage = chests; s.bombSpawnPercentage = bombs; }
		foreach (SpawnMolesMP s in All<SpawnMolesMP>()) s.bombSpawnPercentage = bombs;
		return Find<T>();
	}

	[Fact]
	public void AfterTheFirstClickTargetsRiseAtFreeSpawnPointsAndAHitScores()
	{
		// timeSpawnPointInvalid 100 keeps a used spawn point blocked, so targets that are up
		// together sit on different points.
		Load<SpawnMoles>(MoleLevel.Name, MoleLevel.Build).timeSpawnPointInvalid = 100;
		Host.Run(1);
		// Nothing rises before the first click, even after a full second.
		Assert.Empty(All<MoleBehaviour>());
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(2);
		Vector3[] points = GameObject.FindGameObjectsWithTag("SpawnPoint").Select(p => p.transform.position).ToArray();
		MoleBehaviour[] up = All<MoleBehaviour>();
		Assert.True(up.Length > 1);
		// Intersect yields distinct positions, so an equal count means every target is on a spawn
		// point and no two share one.
		Assert.Equal(up.Length, up.Select(m => m.transform.position).Intersect(points).Count());
		MoleBehaviour target = Risen();
		Assert.True(target.flyTransform.renderer.enabled);
		Scene.ClickAt(target.transform.position);
		Assert.Equal(10, Find<ScoreManager>().GetScore());
		Assert.False(target.gameObject.active);
		Assert.Equal("10", Find<FloatingNumbersBehaviour>().GetComponentInChildren<TextMesh>().text);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(1, 0, 3, 50)]
	[InlineData(0, 1, 1, -20)]
	public void AChestNeedsItsClicksAndABombShowsTheSplash(float chests, float bombs, int clicks, int value)
	{
		Load<SpawnMoles>(MoleLevel.Name, MoleLevel.Build, chests, bombs);
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(0.6f);
		MoleBehaviour target = Risen();
		ScoreManager score = Find<ScoreManager>();
		Renderer splash = Find<SplashScreenBehaviour>().renderer;
		// The second use is the same target taken again from the pool: it needs all its clicks again.
		for (int use = 0; use < 2; use++)
		{
			// Waits up to 600 frames for the target to be active with its collider on.
			for (int i = 0; i < 600 && !(target.gameObject.active && target.collider.enabled); i++) Host.Step();
			for (int i = 1; i < clicks; i++)
			{
				Scene.ClickAt(target.transform.position);
				// Chest trace: clicks 1 and 2 leave the score at 0 on the first use and at 50 on
				// the second. Click 3 then makes it 50, and later 100.
				Assert.True(target.gameObject.active && score.GetScore() == use * value);
			}
			Scene.ClickAt(target.transform.position);
			Assert.Equal((use + 1) * value, score.GetScore());
			Assert.False(target.gameObject.active);
			Host.Step(10);
			// The splash is visible only after a bomb, and it has faded out completely 2 s later.
			Assert.Equal(bombs > 0, splash.material.color.a > 0.1f);
			Host.Run(2);
			Assert.Equal(0, splash.material.color.a);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ATargetNotHitSinksAndIsReusedAndAHitOneIsBusyUntilItsDeathEffectEnds()
	{
		SpawnMoles spawner = Load<SpawnMoles>(MoleLevel.Name, MoleLevel.Build);
		// One cached target and a fixed 2 s between spawns make the same object come back each
		// time.
		spawner.numberOfInstancesToCache = 1;
		spawner.timeBetweenSpawnsMin = spawner.timeBetweenSpawnsMax = 2;
		Host.Click(new Vector3(400, 300, 0));
		MoleBehaviour target = spawner.cachedMoles.Single();
		Assert.True(target.gameObject.active);
		// MoleLevel targets sink 1.5 s after spawning, so by 1.6 s the unhit target is gone.
		Host.Run(1.6f);
		Assert.False(target.IsActive() || target.gameObject.active);
		// At 2.6 s the next 2 s spawn has reused the same object.
		Host.Run(1);
		Assert.True(target.collider.enabled);
		Assert.Single(spawner.cachedMoles);
		Scene.ClickAt(target.transform.position);
		FlyDeathParticleBehaviour death = All<FlyDeathParticleBehaviour>().Single(p => p.playing);
		Assert.True(death.renderer.enabled && death.transform.position == target.transform.position);
		// While its death effect plays, the target still counts as active though its object is
		// off, so it is not taken again.
		Assert.True(target.IsActive() && !target.gameObject.active);
		Host.Run(0.5f);
		Assert.False(target.IsActive() || death.renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EachPlayersTargetsScoreForThatPlayer()
	{
		Load<SpawnMolesMP>(MoleLevel.NameMP, MoleLevel.BuildMP);
		Host.Click(new Vector3(400, 300, 0));
		ScoreManager score = Find<ScoreManager>();
		float[] hits = new float[2];
		// Makes up to 300 tries and stops once both players have scored a hit; a try with no risen
		// target only steps a frame.
		for (int i = 0; i < 300 && hits.Contains(0); i++)
		{
			MoleBehaviour target = Risen();
			if (!target) continue;
			hits[target.playerID] += target.scoreValue;
			Scene.ClickAt(target.transform.position);
		}
		Assert.Equal(new[] { 10f, 10f }, hits);
		Assert.Equal(hits, new[] { score.GetScore(0), score.GetScore(1) });
		Assert.Empty(Host.errors);
	}
}
