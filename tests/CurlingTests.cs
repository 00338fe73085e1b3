/*
 * Builds a curling level from code and plays it with simulated mouse drags and touches. Level
 * loads a scene whose CurlingGame spawns stones from a prefab; the prefab's velocity curve maps
 * drag speed to launch speed. Level returns the game so a test can adjust its players. Throw
 * presses on the newest stone, drags it one step per frame and releases it. Current, Score and Cam
 * read the stone, score and camera back after physics has run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The curling level as the engine would load it: the ice, the throwing "Area", the
/// "GameplayElement" trigger past the start, the target, the camera that follows the stone and
/// CurlingGame with its stone prefab; with extras a bomb and an "AlternativeTarget" stone in the target.
/// </summary>
public class CurlingTests
{
	static Collider Box(string name, Vector3 at, Vector3 size, bool trigger)
	{
		// The size goes on the transform scale, which stretches the collider's unit box to it.
		BoxCollider box = Scene.Make(name, null, at).AddComponent<BoxCollider>();
		box.transform.localScale = size;
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Stone(GameObject go, string tag, Vector3 at)
	{
		go.tag = tag;
		go.transform.position = at;
		go.AddComponent<SphereCollider>();
		// A drag of 2 slows a thrown stone until it stops on the ice.
		go.AddComponent<Rigidbody>().drag = 2;
		return go;
	}

	static CurlingGame Level(int players, int throws, bool extras = false)
	{
		Scene.Reset();
		CurlingGame game = null;
		Host.RegisterLevel("Curling", () =>
		{
			Scene.Shared<GameController>("Curling");
			// With a dead zone of 2, the stone may lead the camera by up to 2 in x, as the first
			// test checks.
			GameObject.FindWithTag("MainCamera").AddComponent<CurlingCameraBehaviour>().deadZone = 2;
			Box("Ice", new Vector3(0, 0.5f, 0), new Vector3(40, 1, 10), false);
			Scene.Make("Area", null, new Vector3(-8, 1.5f, 0)).tag = "Area";
			GameObject.Find("Area").transform.localScale = new Vector3(4, 1, 4);
			// This trigger spans x from -4 to 20.
			Box("Start", new Vector3(8, 1.5f, 0), new Vector3(24, 2, 10), true).tag = "GameplayElement";
			GameObject target = Scene.Make("Target", null, new Vector3(10, 1.5f, 0));
			// The scoring zone has a radius of 1.5 around x 10.
			target.AddComponent<SphereCollider>().radius = 1.5f;
			target.collider.isTrigger = true;
			target.AddComponent<CurlingTarget>();
			game = Scene.Make("CurlingGame").AddComponent<CurlingGame>();
			game.numberOfPlayers = players;
			game.numberOfThrows = throws;
			game.cameraResetPosition = Scene.Make("CameraReset", null, new Vector3(-4, 10, 0)).transform;
			game.guiThrowsRemaining = Scene.GuiText("ThrowsRemaining");
			game.stonePrefab = Scene.Prefab<StoneBehaviour>("Stone", go =>
			{
				StoneBehaviour s = Stone(go, "Behaviour", new Vector3(-8, 1.5f, 0)).GetComponent<StoneBehaviour>();
				// A straight line from (0,0) to (1,40) with slope 40 at both keys, so it returns
				// 40 times its input; an average drag step of 0.8 gives 32.
				s.velocityMultiplier = new AnimationCurve(new Keyframe(0, 0, 40, 40), new Keyframe(1, 40, 40, 40));
				s.swipeForceScalar = 10;
			}).transform;
			// With extras, the level adds a red stone in the target and a bomb at x 4.
			if (!extras) return;
			Stone(Scene.Visual("RedStone").gameObject, "AlternativeTarget", new Vector3(10, 1.5f, 0));
			var bomb = Scene.Visual("Bomb", null, new Vector3(4, 1.5f, 0)).gameObject.AddComponent<CurlingExplodeOnImpact>();
			bomb.gameObject.AddComponent<SphereCollider>();
			bomb.power = 600;
			bomb.explosionEffect = Scene.Visual("Explosion");
			// Marked as a prefab so the bomb spawns a copy, which the bomb test later finds as
			// Explosion(Clone).
			Host.MarkPrefab(bomb.explosionEffect.gameObject);
		});
		Host.LoadLevel("Curling");
		return game;
	}

	/// <summary>
	/// Takes the last stone FindObjectsOfType returns as the one to throw.
	/// </summary>
	static StoneBehaviour Current() { return Object.FindObjectsOfType(typeof(StoneBehaviour)).Cast<StoneBehaviour>().Last(); }
	static float Score() { return ((ScoreManager)Object.FindObjectOfType(typeof(ScoreManager))).GetScore(); }
	static Transform Cam() { return Camera.main.transform; }
	/// <summary>
	/// Vectors count as equal within 0.01.
	/// </summary>
	internal static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>Presses on the newest stone, drags it along x by the steps (one a frame), holds still, releases.</summary>
	static StoneBehaviour Throw(float[] steps, int hold = 0)
	{
		StoneBehaviour stone = Current();
		Vector3 at = stone.transform.position;
		Host.mousePosition = Scene.OnScreen(at);
		Host.mouseButtons[0] = true;
		Host.Step();
		foreach (float step in steps)
		{
			at.x += step;
			Host.mousePosition = Scene.OnScreen(at);
			Host.Step();
		}
		// The mouse stays still for hold frames before release; the second test uses 15 to cancel
		// the throw.
		Host.Step(hold);
		Host.mouseButtons[0] = false;
		Host.Step();
		return stone;
	}

	[Fact]
	public void ThrownStonesSlideStopScoreInTheTargetAndTheLastThrowEndsTheGame()
	{
		CurlingGame game = Level(2, 2);
		Scene.ClickAt(new Vector3(0, 0, 5));
		// Players take turns, so the stones from odd-numbered throws are red.
		game.players[1].color = Color.red;
		// With 2 players and 2 throws, the counter reads 1 for the first two throws and 0 for the
		// last two.
		Assert.Equal("1", game.guiThrowsRemaining.text);
		Assert.Equal(-4, Cam().position.x, 3);
		// Drag steps 0.4 and 1.2 average 0.8, which the curve makes 32.
		StoneBehaviour first = Throw(new[] { 0.4f, 1.2f, 0.4f, 1.2f, 0.4f, 1.2f });
		Near(new Vector3(32, 0, 0), first.rigidbody.velocity);
		Host.Run(1);
		Assert.True(first.leftStartingArea);
		Assert.InRange(first.transform.position.x - Cam().position.x, 0, 2.01f);
		Host.Run(2.5f);
		Assert.True(first.stopped);
		Assert.Equal(1, Score());
		Assert.Equal("1", GameObject.Find("Score").GetComponent<TextMesh>().text);
		// Three more throws make four in all, for 2 players × 2 throws.
		for (int i = 1; i < 4; i++)
		{
			StoneBehaviour stone = Current();
			Assert.NotSame(first, stone);
			Assert.Equal(i % 2 == 1 ? Color.red : Color.white, stone.renderer.material.color);
			Assert.Equal(i < 2 ? "1" : "0", game.guiThrowsRemaining.text);
			Assert.Equal(-4, Cam().position.x, 3);
			// An average step of 0.3 gives a launch speed of 12 on the curve; the score stays 1
			// afterwards.
			Throw(new[] { 0.3f, 0.3f, 0.3f, 0.3f });
			Host.Run(3);
			Assert.True(stone.stopped && stone.leftStartingArea);
		}
		Assert.Equal(1, Score());
		GameController controller = (GameController)Object.FindObjectOfType(typeof(GameController));
		Assert.False(controller.IsGameOver());
		// The game ends some time after the last stone stops, not at its release.
		Host.Run(3);
		Assert.True(controller.IsGameOver());
		Host.Step(2);
		Assert.EndsWith("Score: 1", ((IngameMenu)Object.FindObjectOfType(typeof(IngameMenu))).gameOverText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ADragHeldStillPastTheWindowThrowsNothingAndTheStoneCanBeTakenAgain()
	{
		Level(1, 1);
		Scene.ClickAt(new Vector3(0, 0, 5));
		StoneBehaviour stone = Throw(new[] { 0.5f, 0.5f, 0.5f }, 15);
		Host.Run(0.5f);
		Near(Vector3.zero, stone.rigidbody.velocity);
		Assert.False(stone.leftStartingArea);
		// The same stone can be taken again after a cancelled throw.
		Throw(new[] { 0.5f, 0.5f, 0.5f });
		Host.Run(0.5f);
		Assert.True(stone.leftStartingArea);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AStoneThrownByTouchFollowsTheFingerAndIgnoresTheTouchOnceItIsGone()
	{
		Level(1, 1);
		Host.platform = RuntimePlatform.Android;
		Host.Step();
		StoneBehaviour stone = Current();
		Vector3 at = stone.transform.position;
		for (int i = 0; i < 4; i++)
		{
			Host.touches.Clear();
			// The finger moves 0.5 per frame after its first touch, which the curve turns into 20.
			Host.touches.Add(new Touch { fingerId = 3, position = Scene.OnScreen(at + new Vector3(0.5f * i, 0, 0)) });
			Host.Step();
		}
		Host.touches.Clear();
		Host.Step();
		Near(new Vector3(20, 0, 0), stone.rigidbody.velocity);
		// Frames after the touch is gone must run without errors.
		Host.Step(10);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HoldingTheClickSteersTheSlidingStoneTowardTheCursor()
	{
		Level(1, 2);
		Scene.ClickAt(new Vector3(0, 0, 5));
		StoneBehaviour stone = Throw(new[] { 0.8f, 0.8f, 0.8f });
		Host.Run(0.2f);
		Assert.Equal(0, stone.transform.position.z, 3);
		Host.mouseButtons[0] = true;
		for (int i = 0; i < 40; i++)
		{
			// The cursor stays 3 ahead in x and alternates between 1 and 4 toward +z, pulling the
			// stone sideways.
			Host.mousePosition = Scene.OnScreen(stone.transform.position + new Vector3(3, 0, i % 2 * 3 + 1));
			Host.Step();
		}
		Assert.True(stone.rigidbody.velocity.z > 1);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AStoneTouchingABombBlowsStonesAwayAndAnAlternativeStoneCountsAgainstInTheTarget()
	{
		Level(1, 2, true);
		Host.Step(2);
		// The red stone already in the target counts -1 before anything is thrown.
		Assert.Equal(-1, Score());
		Scene.ClickAt(new Vector3(0, 0, 5));
		StoneBehaviour stone = Throw(new[] { 0.8f, 0.8f, 0.8f });
		Host.Run(2);
		Assert.False(GameObject.Find("Bomb"));
		Assert.True(GameObject.Find("Explosion(Clone)"));
		// The blast throws the red stone past x 12, keeps the thrown stone short of x 2, and
		// brings the score to 0.
		Assert.True(GameObject.Find("RedStone").transform.position.x > 12);
		Assert.True(stone.transform.position.x < 2);
		Assert.Equal(0, Score());
		Assert.Empty(Host.errors);
	}
}
