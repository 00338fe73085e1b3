using UnityEngine;

/// <summary>
/// The whack-a-mole levels as the engine would load them: the shared parts, a 3x3 grid of
/// "SpawnPoint"s, the bomb's splash screen and the spawner with its target, chest and bomb prefabs.
/// </summary>
static class MoleLevel
{
	public const string Name = "WhackAMole", NameMP = "WhackAMoleMP";

	public static void Build()
	{
		Points();
		SpawnMoles spawner = Scene.Make("Spawner").AddComponent<SpawnMoles>();
		spawner.prefab_mole = Mole<MoleBehaviour>("Target", 0, 1);
		spawner.prefab_treasureChest = Mole<MoleBehaviour>("Chest", 0, 3);
		spawner.prefab_treasureChest.scoreValue = 50;
		spawner.prefab_bomb = Mole<WhackABombBehaviour>("Bomb", 0, 1);
		spawner.prefab_bomb.scoreValue = -20;
	}

	public static void BuildMP()
	{
		ScoreManager score = Scene.Make("ScoreManager").AddComponent<ScoreManager>();
		score.numberOfPlayers = 2;
		Points();
		SpawnMolesMP spawner = Scene.Make("Spawner").AddComponent<SpawnMolesMP>();
		spawner.prefab_mole1 = Mole<MoleBehaviour>("Target1", 0, 1);
		spawner.prefab_mole2 = Mole<MoleBehaviour>("Target2", 1, 1);
		spawner.prefab_bomb = Mole<WhackABombBehaviour>("Bomb", 0, 1);
	}

	static void Points()
	{
		Scene.Shared<GameController>(Name);
		for (int i = 0; i < 9; i++)
			Scene.Make("SpawnPoint", null, new Vector3(-4 + 4 * (i % 3), 0, -4 + 4 * (i / 3))).tag = "SpawnPoint";
		Scene.Visual("Splash").gameObject.AddComponent<SplashScreenBehaviour>();
	}

	/// <summary>A target prefab: a clickable sphere with a bubble, the target model, a death effect and
	/// floating numbers; it rises 0.5 s after it spawns and sinks 1.5 s after.</summary>
	public static T Mole<T>(string name, int player, int clicks) where T : MoleBehaviour
	{
		return Scene.Prefab<T>(name, go =>
		{
			go.AddComponent<SphereCollider>().radius = 1;
			go.AddComponent<AudioSource>();
			T mole = go.GetComponent<T>();
			mole.playerID = player;
			mole.clicksRequired = clicks;
			mole.bubbleFadeInTime = mole.bubbleFadeOutTime = mole.timeToGrow = mole.timeToShrink = 0.25f;
			mole.flySpawnDelay = mole.timeToStay = 0.5f;
			mole.bubbleTransform = Scene.Visual("Bubble", go.transform);
			mole.flyTransform = Scene.Visual("Model", go.transform);
			mole.flyDeathParticle = Scene.Prefab<FlyDeathParticleBehaviour>(name + "Death");
			mole.floatingNumbersPrefab = Scene.Prefab<FloatingNumbersBehaviour>(name + "Number", n => Scene.Text("Number", n.transform));
		});
	}
}
