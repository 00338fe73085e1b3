/*
 * Builds three brick breaker scenes and five one-brick wave scenes through Scene and Host, and
 * registers each under a level name so that a test can reset the world and load one by name.
 * Shared lays out what the single- and two-player levels have in common and swaps the stock
 * CursorBehaviour for a BrickBreakerCursorBehaviour on the same object. Box, Brick and Ball make
 * the tagged pieces with colliders that the levels are assembled from. BuildSingle and BuildMulti
 * both call Shared before adding their own parts, while BuildFalling keeps the stock cursor and
 * only tags it.
 */
using UnityEngine;

/// <summary>
/// The brick breaker levels as the engine would load them: the single-player level with its waves,
/// the two-player grid level and the falling-ball level.
/// </summary>
static class BrickLevels
{
	/// <summary>
	/// The three main level names, used by Register and by the tests' Load calls.
	/// </summary>
	public const string Single = "BrickBreaker", Multi = "BrickBreakerMP", Falling = "BrickBreakerFalling";

	public static void Register()
	{
		Host.RegisterLevel(Single, BuildSingle);
		Host.RegisterLevel(Multi, BuildMulti);
		Host.RegisterLevel(Falling, BuildFalling);
		// Each wave level holds one brick named Wave{n}Brick at x = n - 2, z = 3, so wave 0 sits
		// at x = -2 and wave 4 at x = 2.
		for (int i = 0; i < 5; i++)
		{
			// Copying the counter gives each lambda its own value; capturing i directly would make
			// all five lambdas see 5 once the loop has ended.
			int wave = i;
			Host.RegisterLevel("BrickBreakerWave" + wave, () => Brick("Wave" + wave + "Brick", new Vector3(wave - 2, 0, 3)));
		}
	}

	/// <summary>
	/// A visual with the given tag and scale plus a BoxCollider; plain walls pass "Untagged".
	/// </summary>
	static Transform Box(string name, string tag, Vector3 position, Vector3 scale)
	{
		Transform t = Scene.Visual(name, null, position);
		t.tag = tag;
		t.localScale = scale;
		t.gameObject.AddComponent<BoxCollider>();
		return t;
	}

	/// <summary>The shared parts with the given cursor in place of the plain one.</summary>
	static BrickBreakerCursorBehaviour Shared()
	{
		Scene.Shared<GameController>("BrickBreaker");
		GameObject cursor = ((CursorBehaviour)Object.FindObjectOfType(typeof(CursorBehaviour))).gameObject;
		// The stock behaviour is removed at once, so only the brick breaker cursor added below is
		// left on that object.
		Object.DestroyImmediate(cursor.GetComponent<CursorBehaviour>());
		cursor.tag = "Cursor";
		GameObject area = Scene.Make("Area");
		area.tag = "Area";
		area.transform.localScale = new Vector3(16, 2, 14);
		// The walls enclose the 16 by 14 area: Left and Right at x = ±7.5, each 14 deep, and Top
		// at z = 6.5, 16 wide.
		Box("Left", "Untagged", new Vector3(-7.5f, 0, 0), new Vector3(1, 1, 14));
		Box("Right", "Untagged", new Vector3(7.5f, 0, 0), new Vector3(1, 1, 14));
		Box("Top", "Untagged", new Vector3(0, 0, 6.5f), new Vector3(16, 1, 1));
		BrickBreakerCursorBehaviour c = cursor.AddComponent<BrickBreakerCursorBehaviour>();
		// ClampArea is 12 by 8, centred at z = -1 with zero height; ClickArea is 14 by 12 at the
		// origin.
		c.clampArea = Scene.Make("ClampArea", null, new Vector3(0, 0, -1)).transform;
		c.clampArea.localScale = new Vector3(12, 0, 8);
		c.clickArea = Scene.Make("ClickArea").transform;
		c.clickArea.localScale = new Vector3(14, 2, 12);
		return c;
	}

	public static BrickBreakerBrickBehaviour Brick(string name, Vector3 position)
	{
		// Bricks are 2 wide and tagged Target. Each gets its own floating-number prefab with a
		// Text child, from which the first test reads the brick's score.
		BrickBreakerBrickBehaviour brick = Box(name, "Target", position, new Vector3(2, 1, 1)).gameObject.AddComponent<BrickBreakerBrickBehaviour>();
		brick.childTransform = Scene.Visual("Model", brick.transform);
		brick.floatingNumbersPrefab = Scene.Prefab<FloatingNumbersBehaviour>("Number", n => Scene.Text("Text", n.transform));
		return brick;
	}

	static BrickBreakerBall2D Ball(Vector3 direction, float velocity)
	{
		// The ball prefab shares the "Cursor" tag with the cursor, and its speed and direction are
		// set on the prefab itself.
		return Scene.Prefab<BrickBreakerBall2D>("Ball", go =>
		{
			go.tag = "Cursor";
			go.AddComponent<SphereCollider>();
			BrickBreakerBall2D ball = go.GetComponent<BrickBreakerBall2D>();
			ball.velocity = velocity;
			ball.direction = direction;
			ball.childTransform = Scene.Visual("Model", go.transform);
		});
	}

	static void BuildSingle()
	{
		BrickBreakerCursorBehaviour cursor = Shared();
		// Finish at z = -6.5 faces Top, so the single-player field has a wall on each of its four
		// sides.
		Box("Finish", "Finish", new Vector3(0, 0, -6.5f), new Vector3(16, 1, 1));
		cursor.ballLauchDirection = new Vector3(0, 0, 1);
		// The ball is launched toward +z at speed 6; the second test traces one frame at level 2
		// as 6 × 2 / 60 = 0.2 units.
		cursor.ballPrefab = Ball(Vector3.forward, 6).transform;
		BrickBreakerGame game = Scene.Make("BrickBreakerGame").AddComponent<BrickBreakerGame>();
		game.lifesText = Scene.GuiText("Lives");
		game.backgrounds = new[] { Scene.Visual("Background0"), Scene.Visual("Background1") };
		// The first test's click before Host.Run(0.5f) spawns no ball, because of this delay.
		game.timeBeforeBallSpawnIsAllowed = 0.5f;
		// After two waves the level goes up and wave 0 loads again, as the second test checks.
		game.maxWaves = 2;
		// Only this brick scores 25; the wave bricks keep their default, which the second test
		// counts as 10 per hit.
		Brick("Brick", new Vector3(0, 0, 3)).score = 25;
	}

	static void BuildMulti()
	{
		ScoreManager score = Scene.Make("ScoreManager").AddComponent<ScoreManager>();
		score.numberOfPlayers = 2;
		Shared();
		Scene.Make("BrickBreakerGameMP").AddComponent<BrickBreakerGameMP>();
		Random.seed = 1; // the grid then builds pattern 4
		// The grid origin is (-6.5, 0, -3.5) with a spacing of 1, so column c and row r lie at x =
		// -6.5 + c, z = -3.5 + r; block (4, 1) is at (-2.5, 0, -2.5).
		MultiplayerGrid grid = Scene.Make("Grid", null, new Vector3(-6.5f, 0, -3.5f)).AddComponent<MultiplayerGrid>();
		grid.width = 14;
		grid.height = 8;
		grid.distanceBetweenBlocks = new Vector2(1, 1);
		grid.blockPrefab = Scene.Prefab<MultiplayerBlock>("Block", go =>
		{
			go.tag = "Target";
			// Blocks are 0.9 across at a spacing of 1, which leaves 0.1 gaps.
			go.transform.localScale = new Vector3(0.9f, 1, 0.9f);
			go.AddComponent<BoxCollider>();
			go.GetComponent<MultiplayerBlock>().childTransform = Scene.Visual("Model", go.transform);
		});
		grid.multiplayerBallPrefab = Ball(Vector3.right, 30);
		// One start point for each player, at x = -5 and x = 5 on the line z = -6.
		grid.ballPosition1 = Scene.Make("BallPosition1", null, new Vector3(-5, 0, -6)).transform;
		grid.ballPosition2 = Scene.Make("BallPosition2", null, new Vector3(5, 0, -6)).transform;
	}

	static void BuildFalling()
	{
		// This level keeps the stock CursorBehaviour and only tags it; it has no walls, Area or
		// Finish, just a 20 by 20 Target floor at y = -6.
		Scene.Shared<GameController>("BrickBreaker");
		((CursorBehaviour)Object.FindObjectOfType(typeof(CursorBehaviour))).tag = "Cursor";
		Box("Floor", "Target", new Vector3(0, -6, 0), new Vector3(20, 1, 20));
		Transform t = Scene.Visual("Ball");
		t.gameObject.AddComponent<SphereCollider>();
		// Gravity is off; the ball moves with its own speed of 10 in the direction set below.
		t.gameObject.AddComponent<Rigidbody>().useGravity = false;
		BrickBreakerBallBehaviour ball = t.gameObject.AddComponent<BrickBreakerBallBehaviour>();
		ball.velocity = 10;
		ball.direction = Vector3.down;
		ball.livesGUI = Scene.GuiText("Lives");
		// The falling test expects hitableMaterial on the renderer once the rising ball is above y
		// = -1.
		ball.normalMaterial = new Material();
		ball.hitableMaterial = new Material();
	}
}
