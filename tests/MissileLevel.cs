/*
 * This static fixture builds the single-player and two-player missile defence levels from tunable
 * static fields. Build and BuildMP both call Common, which adds the area, timer and power-up, and
 * Cache, which adds the rocket prefabs; City and Wave then configure each city and wave. Cache
 * must run before any Wave, because waves take their prefab from cache.prefabsToCache. The fields
 * are static and keep their values across tests until Defaults restores them.
 */
using UnityEngine;

/// <summary>
/// The missile defence levels as the engine would load them: the shared parts, the "Area" (the
/// screen), the "Timer", "Target" cities with three buildings and a hamburger explosion, a
/// WaveSpawnerCache with rocket and agile rocket prefabs, waves above the screen run by a
/// WaveSpawnerBehaviour, a CityBombSpawner and a power-up. The two-player level has one city per
/// side ("Target", "AlternativeTarget"), one MissileDefenderWaveMP aimed at each, and IngameMenuMP.
/// </summary>
static class MissileLevel
{
	/// <summary>
	/// time sets the timer length, speed sets both the starting and ending rocket velocity,
	/// bombWait sets the bomb spawner's initial wait, and waveDelay sets each wave's spawn delay.
	/// </summary>
	public static float time = 30, speed = 6, bombWait = 100, waveDelay = 0.1f;
	public static int cityHealth = 3, rockets = 2;
	/// <summary>
	/// When set, the first wave moves from z 9 to z 7 and grows from depth 1 to depth 4, and it
	/// receives the Area as its noSpawnArea.
	/// </summary>
	public static bool noSpawnArea;
	public static AudioClip victory = new AudioClip("Victory", 1), defeat = new AudioClip("Defeat", 1), enter = new AudioClip("Enter", 1);

	/// <summary>
	/// These values must match the field initialisers above, because tests that change the statics
	/// rely on this method to undo them.
	/// </summary>
	public static void Defaults() { time = 30; speed = 6; bombWait = 100; waveDelay = 0.1f; cityHealth = 3; rockets = 2; noSpawnArea = false; }

	public static void Build()
	{
		MissleDefenderGame game = Scene.Shared<MissleDefenderGame>("MissileDefender");
		game.missileDefenderVictorySound = victory;
		game.missileDefenderDefeatSound = defeat;
		Transform area = Common();
		// The three cities stand at x −6, 0 and 6 on z −6, all tagged "Target".
		for (int i = 0; i < 3; i++) City<CityBehaviour>("Target", new Vector3(-6 + 6 * i, 0, -6));
		WaveSpawnerCache cache = Cache();
		// Prefab 0 is the plain rocket, spawned `rockets` times; the second wave spawns one agile
		// rocket.
		WaveBehaviour first = Wave<WaveBehaviour>(cache, cache.prefabsToCache[0], rockets, new Vector3(0, 0, noSpawnArea ? 7 : 9), new Vector3(16, 0, noSpawnArea ? 4 : 1));
		if (noSpawnArea) first.noSpawnArea = area;
		WaveBehaviour second = Wave<WaveBehaviour>(cache, cache.prefabsToCache[1], 1, new Vector3(0, 0, 9), new Vector3(16, 0, 1));
		Scene.Make("Waves").AddComponent<WaveSpawnerBehaviour>().waves = new[] { first, second };
		CityBombSpawner bombs = Scene.Make("Bombs").AddComponent<CityBombSpawner>();
		// With the default bombWait of 100, no bomb spawns within the default 30 s timer unless a
		// test lowers it.
		bombs.initialWait = bombWait;
		bombs.timeBetweenSpawns = 2;
		bombs.prefab = Scene.Prefab<CityBombBehaviour>("Bomb", go =>
		{
			go.tag = "Behaviour";
			go.AddComponent<SphereCollider>().radius = 0.5f;
			CityBombBehaviour bomb = go.GetComponent<CityBombBehaviour>();
			bomb.childTransform = Scene.Visual("Model", go.transform);
			// Setting the minimum and maximum to the same value fixes detonation at 3 s.
			bomb.timeForDetonationMin = bomb.timeForDetonationMax = 3;
		}).transform;
	}

	public static void BuildMP()
	{
		Scene.Shared<MissileDefenderGameMP>("MissileDefenderMP");
		// The single-player menu is removed at once, so only the IngameMenuMP remains to be found.
		Object.DestroyImmediate(GameObject.Find("IngameMenu"));
		IngameMenuMP menu = Scene.Menu<IngameMenuMP>();
		menu.winningPlayerAnchor = Scene.Text("WinningPlayer", menu.transform).transform;
		menu.playerScoresAnchor = Scene.Text("PlayerScores", menu.transform).transform;
		menu.winnerTextAnchor = Scene.Text("Winner", menu.transform).transform;
		menu.scoreBackgroundTextureRed = Scene.Visual("ScoreBackgroundRed", menu.transform);
		Common();
		WaveSpawnerCache cache = Cache();
		string[] tags = { "Target", "AlternativeTarget" };
		for (int i = 0; i < 2; i++)
		{
			// The player 0 city stands at x −5 and the player 1 city at x 5, each with its own
			// wave directly above it.
			City<CityBehaviourMP>(tags[i], new Vector3(-5 + 10 * i, 0, -6)).playerID = i;
			MissileDefenderWaveMP wave = Wave<MissileDefenderWaveMP>(cache, cache.prefabsToCache[0], 1, new Vector3(-5 + 10 * i, 0, 9), new Vector3(4, 0, 1));
			wave.targetName = tags[i];
			// Player 0's wave waits 2.1 s and player 1's waits 0.1 s.
			wave.spawnDelay = 0.1f + 2 * (1 - i);
			Scene.Make("Waves" + i).AddComponent<WaveSpawnerBehaviour>().waves = new WaveBehaviour[] { wave };
		}
	}

	static Transform Common()
	{
		GameObject area = Scene.Make("Area");
		area.tag = "Area";
		// The area is 20 wide and 15 deep.
		area.transform.localScale = new Vector3(20, 1, 15);
		TimeRemaining timer = Scene.Make("Timer").AddComponent<TimeRemaining>();
		timer.totalTime = time;
		timer.timeText = Scene.Text("TimeText");
		MissleDefenderPowerUp powerUp = Scene.Visual("PowerUp", null, new Vector3(-8, 0, 0)).gameObject.AddComponent<MissleDefenderPowerUp>();
		powerUp.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
		powerUp.childTransform = Scene.Visual("Model", powerUp.transform);
		// The slow-down ramps in over 0.5 s, holds for 2 s and ramps out over 0.5 s.
		powerUp.slowRampUpTime = powerUp.slowRampDownTime = 0.5f;
		powerUp.slowDownTime = 2;
		return area.transform;
	}

	static T City<T>(string tag, Vector3 position) where T : CityBehaviour
	{
		GameObject go = Scene.Make("City", null, position);
		go.tag = tag;
		T city = go.AddComponent<T>();
		city.health = cityHealth;
		city.buildings = new MeshRenderer[3];
		for (int i = 0; i < 3; i++) city.buildings[i] = Scene.Visual("Building" + i, go.transform).GetComponent<MeshRenderer>();
		city.hamburgerExplosion = Scene.Make("Explosion", go.transform).AddComponent<HamburgerExplosionBehaviour>();
		city.hamburgerExplosion.particles = new[] { Scene.Prefab<HamburgerExplosionParticleBehaviour>("Bun", p =>
		{
			HamburgerExplosionParticleBehaviour particle = p.GetComponent<HamburgerExplosionParticleBehaviour>();
			particle.childTransform = Scene.Visual("Model", p.transform);
			particle.velocityMax = new Vector3(1, 0, 1);
			particle.timeToFadeIn = particle.timeToStayOpaque = particle.timeToFadeOut = 0.5f;
		}) };
		return city;
	}

	static WaveSpawnerCache Cache()
	{
		WaveSpawnerCache cache = Scene.Make("Cache").AddComponent<WaveSpawnerCache>();
		// Index 0 is Rocket and index 1 is AgileRocket; callers index into this array.
		cache.numberOfPrefabsToCache = 2;
		cache.prefabsToCache = new GenericGameBehaviour[] { Rocket<RocketBehaviour>("Rocket"), Rocket<AgileRocketBehaviour>("AgileRocket") };
		return cache;
	}

	static T Rocket<T>(string name) where T : RocketBehaviour
	{
		// rocket is assigned inside the callback, so Rocket returns it only if Scene.Prefab runs
		// the callback before returning; otherwise it returns null.
		T rocket = null;
		Scene.Prefab<T>(name, go =>
		{
			go.tag = "Behaviour";
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<AudioSource>();
			rocket = go.GetComponent<T>();
			rocket.velocityBeginGame = rocket.velocityEndGame = speed;
			rocket.damage = 1;
			rocket.onEnterScreenSound = enter;
			rocket.childTransform = Scene.Visual("Model", go.transform);
			rocket.onDeathParticle = Scene.Prefab<FlyDeathParticleBehaviour>(name + "Death");
			rocket.floatingNumbersPrefab = Scene.Prefab<FloatingNumbersBehaviour>(name + "Number", n => Scene.Text("Number", n.transform));
		});
		return rocket;
	}

	static T Wave<T>(WaveSpawnerCache cache, GenericGameBehaviour prefab, int count, Vector3 position, Vector3 size) where T : WaveBehaviour
	{
		T wave = Scene.Make("Wave", null, position).AddComponent<T>();
		wave.transform.localScale = size;
		wave.cache = cache;
		wave.prefabsToSpawn = new[] { prefab };
		wave.numberOfPrefabsToSpawn = count;
		wave.spawnDelay = waveDelay;
		wave.timeBetweenSpawns = 0.3f;
		// At 100 s, the gap before a next wave is longer than the default 30 s timer.
		wave.timeBeforeNextWaveStarts = 100;
		return wave;
	}
}
