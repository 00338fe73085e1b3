using UnityEngine;

/// <summary>
/// The fly-swatting level as the engine would load it: the shared parts, the "Area" the flies
/// enter, the "Timer", and SpawnFlies with its fly, bomb, golden fly and power-up prefabs.
/// </summary>
static class FlyLevel
{
	public const string Name = "FlySwatter";

	public static void Build()
	{
		Scene.Shared<GameController>(Name);
		CursorBehaviour cursor = (CursorBehaviour)Object.FindObjectOfType(typeof(CursorBehaviour));
		cursor.swatEffect = Scene.Prefab<SwatEffectBehaviour>("SwatEffect");
		GameObject area = Scene.Make("Area");
		area.tag = "Area";
		area.transform.localScale = new Vector3(20, 1, 15);
		TimeRemaining timer = Scene.Make("Timer").AddComponent<TimeRemaining>();
		timer.totalTime = 60;
		timer.timeText = Scene.Text("TimeText");
		SpawnFlies spawner = Scene.Make("Spawner").AddComponent<SpawnFlies>();
		spawner.flyPrefab = Fly<FlyBehaviour>("Fly").transform;
		spawner.bombPrefab = Fly<BombBehaviour>("Bomb", b => b.scoreValue = -50).transform;
		spawner.goldFlyPrefab = Fly<GoldenFlyBehaviour>("GoldenFly").transform;
		spawner.powerupPrefab = Fly<FlySwatterPowerUpBehaviour>("PowerUp", p => p.colors = new[] { Color.red, Color.blue }).transform;
	}

	/// <summary>Two players: a ScoreManager for both, and the flies of player 1.</summary>
	public static void BuildMP()
	{
		Scene.Make("ScoreManager").AddComponent<ScoreManager>().numberOfPlayers = 2;
		Build();
		SpawnFlies spawner = (SpawnFlies)Object.FindObjectOfType(typeof(SpawnFlies));
		spawner.flyPrefab = Fly<MultiplayerFlyBehaviour>("Fly1", f => f.playerId = 1).transform;
	}

	/// <summary>A fly prefab: a clickable sphere with a model, a shadow, a death effect and floating numbers.</summary>
	public static T Fly<T>(string name, System.Action<T> setup = null) where T : FlyBehaviour
	{
		T fly = null;
		Scene.Prefab<T>(name, go =>
		{
			go.tag = "Behaviour";
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<AudioSource>();
			fly = go.GetComponent<T>();
			fly.targetRange = 3;
			fly.childTransform = Scene.Visual("Model", go.transform);
			fly.shadowTransform = Scene.Visual("Shadow", go.transform);
			fly.onDeathParticle = Scene.Prefab<FlyDeathParticleBehaviour>(name + "Death");
			fly.floatingNumbersPrefab = Scene.Prefab<FloatingNumbersBehaviour>(name + "Number", n => Scene.Text("Number", n.transform));
			if (setup != null) setup(fly);
		});
		return fly;
	}
}
