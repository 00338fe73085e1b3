/*
 * Builds a two-player catch-the-burger level in code and plays it with taps on an Android
 * platform. Load registers a level with a score manager, a multiplayer menu and a 4-second timer.
 * For each player it adds a plate sliding between two points, falling and flying burger prefabs,
 * and a wave that spawns flying burgers from a cache. The platform is set after loading, so input
 * arrives as touches. TapFlyingBurger waits frame by frame for a burger to line up with its
 * player's plate and taps it, and the tests then check the catch, the scores and the end-of-game
 * menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>
/// Catch the burger for two players: each player's wave sends flying burgers across, a tapped one
/// drops its falling burger toward that player's moving plate (player 1 at -z, player 2 at +z).
/// </summary>
public class CatchTheBurgerTests
{
	static void Load()
	{
		Scene.Reset();
		Host.RegisterLevel("CatchTheBurgerMP", () =>
		{
			CatchTheBurgerScoreManagerMP score = Scene.Make("ScoreManager").AddComponent<CatchTheBurgerScoreManagerMP>();
			score.numberOfPlayers = 2;
			score.scoreText3D = Scene.Text("Score1").transform;
			score.Player2Score = Scene.Text("Score2");
			IngameMenuMP menu = Scene.Menu<IngameMenuMP>();
			menu.winningPlayerAnchor = Anchor("WinningPlayer", menu.transform);
			menu.playerScoresAnchor = Anchor("PlayerScores", menu.transform);
			menu.winnerTextAnchor = Anchor("Winner", menu.transform);
			menu.scoreBackgroundTextureRed = Scene.Visual("ScoreBackgroundRed", menu.transform);
			Scene.Shared<GameController>("CatchTheBurgerMP");
			CatchTheBurgerTimerMP timer = Scene.Make("Timer").AddComponent<CatchTheBurgerTimerMP>();
			timer.totalTime = 4;
			Scene.Text("TimeText", timer.transform);
			GameObject area = Scene.Make("Area");
			area.tag = "Area";
			area.transform.localScale = new Vector3(20, 2, 15);
			for (int p = 0; p < 2; p++)
			{
				// side is -1 for player 0 and +1 for player 1, which mirrors each player's objects
				// across z = 0.
				int side = p == 0 ? -1 : 1;
				// The plate starts at x -5 and slides between x -5 and 5 at z ±6.
				MovingPlateBehaviour plate = Scene.Visual("Plate" + p, null, new Vector3(-5, 0, 6 * side)).gameObject.AddComponent<MovingPlateBehaviour>();
				BoxCollider c = plate.gameObject.AddComponent<BoxCollider>();
				c.size = new Vector3(4, 1, 1);
				c.isTrigger = true;
				plate.playerID = p;
				plate.velocity = 1;
				plate.point1 = Scene.Make("Left" + p, null, new Vector3(-5, 0, 6 * side)).transform;
				plate.point2 = Scene.Make("Right" + p, null, new Vector3(5, 0, 6 * side)).transform;
				plate.burger = Scene.Visual("Burger", plate.transform);
				// 0.2 s each for fading in, staying opaque and fading out the caught burger on the
				// plate.
				plate.timeToFadeIn = plate.timeToStayOpaque = plate.timeToFadeOut = 0.2f;
				Scene.Visual("Poof", plate.transform).gameObject.AddComponent<SwatEffectBehaviour>();
				// Copied into a local so that each prefab lambda captures its own player; a for
				// loop shares one p across all iterations.
				int player = p;
				FallingBurgerBehaviour falling = Scene.Prefab<FallingBurgerBehaviour>("Falling" + p, go =>
				{
					// Player 2's falling burger is turned 180° about y.
					go.transform.rotation = Quaternion.Euler(0, 180 * player, 0);
					Body(go);
					FallingBurgerBehaviour f = go.GetComponent<FallingBurgerBehaviour>();
					f.playerID = player;
					// It starts with no velocity, so it falls from the exact point where its
					// flying burger was tapped.
					f.initialVelocity = Vector3.zero;
					f.gravity = -20;
				});
				FlyingBurgerBehaviour flying = Scene.Prefab<FlyingBurgerBehaviour>("Flying" + p, go =>
				{
					Body(go);
					FlyingBurgerBehaviour f = go.GetComponent<FlyingBurgerBehaviour>();
					f.fallingBurgerPrefab = falling;
					// A fixed speed of 9 and no offset make every flight the same; each burger
					// crosses 18 units from x ±8.
					f.velocityMin = f.velocityMax = 9;
					f.offsetSize = 0;
				});
				WaveSpawnerCache cache = Scene.Make("Cache" + p).AddComponent<WaveSpawnerCache>();
				cache.prefabsToCache = new GenericGameBehaviour[] { flying };
				cache.numberOfPrefabsToCache = 2;
				// Player 1's wave sits at x 8, z -2, and player 2's at x -8, z 2, which are the
				// spawn points the crossing test asserts.
				WaveBehaviour wave = Scene.Make("Wave" + p, null, new Vector3(-8 * side, 0, 2 * side)).AddComponent<WaveBehaviour>();
				wave.transform.localScale = Vector3.zero;
				wave.prefabsToSpawn = new GenericGameBehaviour[] { flying };
				wave.cache = cache;
				wave.spawnDelay = 0.1f;
				// A 60 s gap keeps a second wave out of these tests, which last a few seconds.
				wave.timeBeforeNextWaveStarts = 60;
				Scene.Make("WaveSpawner" + p).AddComponent<WaveSpawnerBehaviour>().waves = new[] { wave };
			}
		});
		Host.LoadLevel("CatchTheBurgerMP");
		Host.platform = RuntimePlatform.Android;
	}

	static Transform Anchor(string name, Transform parent)
	{
		Transform anchor = Scene.Make(name, parent).transform;
		// Each anchor carries a hidden text; the tests expect the menu to show and fill it at game
		// over.
		Scene.Text("Text", anchor).renderer.enabled = false;
		return anchor;
	}

	static void Body(GameObject go)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 0.5f;
		c.isTrigger = true;
		go.AddComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>
	/// Single throws unless exactly one plate has that player ID.
	/// </summary>
	static MovingPlateBehaviour Plate(int player) { return All<MovingPlateBehaviour>().Single(p => p.playerID == player); }

	static TextMesh Text(string name) { return GameObject.Find(name).GetComponentInChildren<TextMesh>(); }

	/// <summary>Waits for the player's flying burger to be over the plate (or away from it) and taps it.</summary>
	static FlyingBurgerBehaviour TapFlyingBurger(int player, out Vector3 at, bool overPlate = true)
	{
		FlyingBurgerBehaviour flying = null;
		// Waits up to 300 frames. If no burger qualifies, flying stays null and reading its
		// position throws, which fails the test.
		for (int i = 0; i < 300 && flying == null; i++)
		{
			Host.Step();
			// The is float d pattern binds the x distance inline; overPlate wants it under 0.3,
			// and otherwise it must be over 5.
			flying = All<FlyingBurgerBehaviour>().FirstOrDefault(f => f.name.StartsWith("Flying" + player) &&
				Mathf.Abs(f.transform.position.x - Plate(player).transform.position.x) is float d && (overPlate ? d < 0.3f : d > 5));
		}
		at = flying.transform.position;
		Tap(Scene.OnScreen(at));
		return flying;
	}

	static void Tap(Vector3 screenPosition)
	{
		// A one-frame tap: the touch is added, stepped once, then removed.
		Host.touches.Add(new Touch { fingerId = 0, position = screenPosition });
		Host.Step();
		Host.touches.Clear();
	}

	[Fact]
	public void ATappedBurgerCaughtOnItsPlayersPlateScoresAndTheTimeDecidesTheWinner()
	{
		Load();
		Tap(new Vector3(400, 300, 0));
		Vector3 at;
		FlyingBurgerBehaviour flying = TapFlyingBurger(0, out at);
		FallingBurgerBehaviour falling = All<FallingBurgerBehaviour>().Single();
		Assert.False(flying.gameObject.active);
		// The falling burger replaces the flying one at the tapped spot.
		Assert.True((falling.transform.position - at).magnitude < 1e-3f);
		Host.Run(0.8f);
		Assert.False(falling.gameObject.active);
		MovingPlateBehaviour plate = Plate(0);
		Assert.True(plate.burger.renderer.material.color.a > 0);
		Assert.True(plate.GetComponentInChildren<SwatEffectBehaviour>().renderer.enabled);
		// One catch scores 10 for player 1 only.
		Assert.Equal("10", Text("Score1").text);
		Assert.Equal("0", Text("Score2").text);
		Assert.NotEqual(-5, plate.transform.position.x);
		// Of the 4 s timer, between 1 and 4 seconds remain.
		Assert.Matches("0:0[1-4]", Text("Timer").text);
		Host.Run(4);
		Assert.True((Object.FindObjectOfType(typeof(GameController)) as GameController).IsGameOver());
		Assert.Equal("0:00", Text("Timer").text);
		TextMesh winner = Text("WinningPlayer");
		// At game over, the winner text shows while the score and timer are hidden.
		Assert.True(winner.renderer.enabled && !Text("Score1").renderer.enabled && !Text("Timer").renderer.enabled);
		Assert.Equal("Player 1 wins!", winner.text);
		Assert.Equal("Scores\nPlayer 1: 10\nPlayer 2: 0", Text("PlayerScores").text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FlyingBurgersCrossOnTheirCurveFacingTheWayTheyFly()
	{
		Load();
		Host.Click(new Vector3(400, 300, 0));
		FlyingBurgerBehaviour[] flying;
		do
		{
			Host.Step();
			flying = All<FlyingBurgerBehaviour>().OrderBy(f => f.name).ToArray();
		} while (flying.Length < 2);
		Assert.Equal(new Vector3(8, 0, -2), flying[0].transform.position);
		Assert.Equal(new Vector3(-8, 0, 2), flying[1].transform.position);
		// Halfway through the flight they are halfway from the start to the other side (18 units).
		Host.Step(60);
		Assert.True((flying[0].transform.position - new Vector3(-1, 0, -2)).magnitude < 1e-3f);
		Assert.True((flying[1].transform.position - new Vector3(1, 0, 2)).magnitude < 1e-3f);
		// The x-scale sign shows the facing: the burger flying toward -x has 1, and the one flying
		// toward +x has -1.
		Assert.Equal(new[] { 1f, -1f }, flying.Select(f => f.transform.localScale.x));
		// 61 more frames end both flights, and no flying burger remains.
		Host.Step(61);
		Assert.Empty(All<FlyingBurgerBehaviour>());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnlyItsOwnPlayersPlateCatchesABurgerAndAMissScoresNothing()
	{
		Load();
		MovingPlateBehaviour other = Plate(1);
		// Player 2's plate now runs at z -4, close to player 1's, so it can be under player 1's
		// falling burger.
		other.point1.position = new Vector3(-5, 0, -4);
		other.point2.position = new Vector3(5, 0, -4);
		Host.Click(new Vector3(400, 300, 0));
		Vector3 at;
		TapFlyingBurger(0, out at);
		Host.Run(0.8f);
		ScoreManager score = Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		Assert.Equal(new[] { 10f, 0f }, new[] { score.GetScore(0), score.GetScore(1) });
		Assert.Equal(0, other.burger.renderer.material.color.a);
		// A burger tapped more than 5 from the plate falls past it, and the score stays at 10.
		TapFlyingBurger(0, out at, false);
		FallingBurgerBehaviour falling = All<FallingBurgerBehaviour>().Single();
		Host.Run(0.8f);
		Assert.False(falling.gameObject.active);
		Assert.Equal(10, score.GetScore(0));
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(-1, "Draw!")]
	[InlineData(1, "Player 2 wins!")]
	public void WhenTheTimeRunsOutTheMenuNamesTheWinner(int catcher, string result)
	{
		Load();
		Host.Click(new Vector3(400, 300, 0));
		Vector3 at;
		// catcher -1 catches nothing, leaving a draw at 0 each.
		if (catcher >= 0) TapFlyingBurger(catcher, out at);
		// 4.5 s outlasts the 4 s timer.
		Host.Run(4.5f);
		Assert.Equal(result, Text("WinningPlayer").text);
		Assert.Equal(catcher < 0 ? "0" : "10", Text("Score2").text);
		Assert.Empty(Host.errors);
	}
}
