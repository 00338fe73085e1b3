/*
 * Builds the tennis level in code and plays it with simulated mouse or touch swings, checking the
 * ball's direction, the AI, scoring, walls and the two-player mode. Level registers the build and
 * loads it, then clicks on the court to start play. Its aiSpeed, targetScore and multiplayer
 * arguments pick the variant under test. Swing sweeps a held pointer across the ball over four
 * frames, and RunUntil steps frames until a condition holds, asserting that it does. Ball
 * positions and directions are compared with CurlingTests.Near.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The tennis level as the engine would load it: the court (x -8..8, z -5..5) with walls and a "Target"
/// behind each side, the ball, the player's racket as the cursor on the right, and on the left the AI
/// and the eyes above the court or, for two players, a second racket playing the other way.
/// </summary>
public class TennisTests
{
	static Transform Area(float x, float width)
	{
		Transform t = Scene.Make("PlayArea", null, new Vector3(x, 0, 0)).transform;
		// The depth of 10 matches the court's z range of -5 to 5; the width sets how far the area
		// reaches in x.
		t.localScale = new Vector3(width, 1, 10);
		return t;
	}

	static void Box(string name, Vector3 at, Vector3 size, string tag = "Untagged")
	{
		GameObject go = Scene.Make(name, null, at);
		go.tag = tag;
		// The collider takes its size from the scale set below.
		go.AddComponent<BoxCollider>();
		go.transform.localScale = size;
	}

	static TennisRacketBehaviour Racket(string name, float x, bool flipped)
	{
		Transform t = Scene.Visual(name);
		// Rackets are tagged Cursor, which puts them in place of the default cursor removed during
		// the build.
		t.tag = "Cursor";
		var racket = t.gameObject.AddComponent<TennisRacketBehaviour>();
		racket.playArea = Area(x, 8);
		// The second player's racket is flipped because it plays toward +x from the left side.
		racket.flippedDirection = flipped;
		return racket;
	}

	static TennisGame Level(Vector3 ballAt, float aiSpeed = 8, int targetScore = 5, bool multiplayer = false)
	{
		Scene.Reset();
		UnityEngine.Random.seed = 1;
		TennisGame game = null;
		Host.RegisterLevel("Tennis", () =>
		{
			// Built before Shared, so Shared keeps this two-player score manager.
			ScoreManager score = Scene.Make("ScoreManager").AddComponent<ScoreManager>();
			score.numberOfPlayers = 2;
			score.scoreText3D = Scene.Text("Score").transform;
			Scene.Shared<GameController>("Tennis");
			// Removes the default cursor made by Shared.
			UnityEngine.Object.DestroyImmediate(GameObject.Find("Cursor"));
			// A total time of 600 keeps the timer from ending any test.
			Scene.Make("Timer").AddComponent<TennisTimer>().totalTime = 600;
			game = Scene.Make("Game").AddComponent<TennisGame>();
			game.tag = "Game";
			game.multiplayer = multiplayer;
			game.targetScore = targetScore;
			game.aiBallServicePoint = Scene.Make("AiService", null, new Vector3(-3, 0, 0)).transform;
			game.playerBallServicePoint = Scene.Make("PlayerService", null, new Vector3(3, 0, 0)).transform;
			// The walls centred at z ±5.5 with a depth of 1 have inner faces at z ±5. The targets
			// at x ±8.5 have inner faces at x ±8, bounding the court.
			Box("TopWall", new Vector3(0, 0, 5.5f), new Vector3(18, 1, 1));
			Box("BottomWall", new Vector3(0, 0, -5.5f), new Vector3(18, 1, 1));
			Box("LeftTarget", new Vector3(-8.5f, 0, 0), new Vector3(1, 1, 12), "Target");
			Box("RightTarget", new Vector3(8.5f, 0, 0), new Vector3(1, 1, 12), "Target");
			Racket("Racket", 4, false);
			if (multiplayer) Racket("Racket2", -4, true);
			Transform ball = Scene.Visual("Ball", null, ballAt);
			ball.tag = "GameplayElement";
			ball.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
			// Gravity is off, so the ball moves only in the play plane.
			ball.gameObject.AddComponent<Rigidbody>().useGravity = false;
			TennisBallBehaviour behaviour = ball.gameObject.AddComponent<TennisBallBehaviour>();
			behaviour.velocityMin = 8;
			behaviour.playArea = Area(0, 16);
			behaviour.tennisFieldTop = Scene.Make("FieldTop", null, new Vector3(-5, 0, 4)).transform;
			behaviour.tennisFieldBottom = Scene.Make("FieldBottom", null, new Vector3(-5, 0, -4)).transform;
			behaviour.ballTexture = Scene.Visual("Texture", ball);
			// In two-player mode the build ends here, leaving out the AI and the eyes.
			if (multiplayer) return;
			GameObject ai = Scene.Visual("AI", null, new Vector3(-7, 0, 0)).gameObject;
			ai.AddComponent<SphereCollider>().isTrigger = true;
			TennisAiBehaviour aiBehaviour = ai.AddComponent<TennisAiBehaviour>();
			aiBehaviour.tennisBallTransform = ball;
			aiBehaviour.aiTargetTop = Scene.Make("AiTop", null, new Vector3(5, 0, 4)).transform;
			aiBehaviour.aiTargetBottom = Scene.Make("AiBottom", null, new Vector3(5, 0, -4)).transform;
			aiBehaviour.aiPlanePosition = Scene.Make("AiPlane", null, new Vector3(-7, 0, 0)).transform;
			aiBehaviour.playArea = Area(-4, 8);
			aiBehaviour.racketNode = Scene.Visual("AiRacket", ai.transform);
			aiBehaviour.speedMin = aiBehaviour.speedMax = aiSpeed;
			Scene.Visual("Eyes", null, new Vector3(0, 0, 6.5f)).gameObject.AddComponent<TennisEyesScript>();
		});
		Host.LoadLevel("Tennis");
		// The click at world point (6, 0, -4.5), on the player's half, starts play; by now
		// LoadLevel has run the build, so game is set.
		Scene.ClickAt(new Vector3(6, 0, -4.5f));
		return game;
	}

	static TennisBallBehaviour Ball() { return GameObject.Find("Ball").GetComponent<TennisBallBehaviour>(); }
	static ScoreManager Scores() { return (ScoreManager)UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)); }

	static void RunUntil(Func<bool> done, float seconds = 4)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
		// The default budget is 4 s, that is 240 frames.
		Assert.True(done());
	}

	/// <summary>Holds the button and sweeps the pointer across the ball in steps of one frame.</summary>
	static void Swing(Vector3 step, bool touch = false)
	{
		Transform ball = Ball().transform;
		// i runs from -2 to 1, so the pointer passes ball - 2·step, ball - step, ball and ball +
		// step. For step (-0.3, 0, -0.15) it moves from ball + (0.6, 0, 0.3) to ball + (-0.3, 0,
		// -0.15), right to left across the ball.
		for (int i = -2; i < 2; i++)
		{
			Vector3 at = Scene.OnScreen(ball.position + step * i);
			Host.mousePosition = at;
			Host.mouseButtons[0] = !touch;
			Host.touches.Clear();
			// In touch mode the mouse button stays up, and a single finger 1 is re-added each
			// frame at the pointer.
			if (touch) Host.touches.Add(new Touch { fingerId = 1, position = at });
			Host.Step();
		}
		Host.mouseButtons[0] = false;
		Host.touches.Clear();
		// Releases the pointer and steps once more, so the swing ends.
		Host.Step();
	}

	[Fact]
	public void TheAiServesAndReturnsTheRacketsHitAndABallPastThePlayerScoresForTheAi()
	{
		TennisGame game = Level(new Vector3(-3, 0, 0));
		TennisBallBehaviour ball = Ball();
		RunUntil(() => ball.served);
		// The AI serves toward +x, to the player's side.
		Assert.True(ball.direction.x > 0);
		RunUntil(() => ball.transform.position.x > 2);
		Swing(new Vector3(-0.3f, 0, -0.15f));
		Assert.True(ball.direction.x < 0);
		RunUntil(() => ball.direction.x > 0);
		// The AI racket has moved to within 1 unit of the ball to return it.
		Assert.True((GameObject.Find("AI").transform.position - ball.transform.position).magnitude < 1);
		Assert.Equal(new[] { 0, 0 }, game.score);
		RunUntil(() => game.score[1] == 1);
		Assert.Equal(1, Scores().GetScore(1));
		// The 3D score text still reads 0 while the point went to index 1, the AI.
		Assert.Equal("0", GameObject.Find("Score").GetComponent<TextMesh>().text);
		// After the point, the ball waits unserved at the player's service point (3, 0, 0).
		CurlingTests.Near(new Vector3(3, 0, 0), ball.transform.position);
		Assert.False(ball.served);
		Transform eyes = GameObject.Find("Eyes").transform;
		Vector3 rest = new Vector3(0, 0, 6.5f);
		// The eyes sit 0.1 units from their rest point, in the direction of the ball.
		CurlingTests.Near(rest + (ball.transform.position - rest).normalized * 0.1f, eyes.position);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(3, 0, 0.15f, -0.894f, 0.447f)] // up: toward the top of the far field
	[InlineData(0.5f, 4.5f, -0.15f, -0.707f, -0.707f)] // down, steeper than the arc: its nearer end, 225 degrees
	[InlineData(3, 0, 0, -1, 0)] // smash: straight ahead
	public void ASwingAcrossTheBallSendsItUpDownOrAsASmash(float x, float z, float swingZ, float dirX, float dirZ)
	{
		// An AI speed of 0 keeps the AI from moving during the swing.
		Level(new Vector3(x, 0, z), 0);
		Swing(new Vector3(-0.3f, 0, swingZ));
		Assert.True(Ball().served);
		// For the upward swing, (-0.894, 0.447) is (-2, 1) normalised.
		CurlingTests.Near(new Vector3(dirX, 0, dirZ), Ball().direction);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AServePastTheAiOffTheWallReachesTargetScoreAndTheTimeBecomesTheScore()
	{
		TennisGame game = Level(new Vector3(3, 0, 0), 0, 1);
		TennisBallBehaviour ball = Ball();
		Swing(new Vector3(-0.3f, 0, 0.15f));
		// The upward serve turns back in z only while the ball is beyond z = 4, so it has bounced
		// off the top wall.
		RunUntil(() => ball.direction.z < 0);
		Assert.True(ball.transform.position.z > 4);
		RunUntil(() => game.score[0] == 1);
		GameController controller = (GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController));
		Assert.True(controller.IsGameOver());
		TennisTimer timer = (TennisTimer)UnityEngine.Object.FindObjectOfType(typeof(TennisTimer));
		Assert.Equal(timer.GetGameTime(), Scores().GetScore());
		// With a target score of 1 the game ends, and the timer's elapsed time, 1 to 3 s here,
		// becomes the score.
		Assert.InRange(Scores().GetScore(), 1, 3);
		// The ball is then reset to the AI's service point.
		CurlingTests.Near(new Vector3(-3, 0, 0), ball.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwoPlayersEachPlayTheirSideAndABallPastTheSecondWinsForTheFirst()
	{
		TennisGame game = Level(new Vector3(-3, 0, 0), 0, 1, true);
		// With the platform set to Android, these swings are made with touches.
		Host.platform = RuntimePlatform.Android;
		TennisBallBehaviour ball = Ball();
		// A rightward swing from the left side sends the ball straight toward +x.
		Swing(new Vector3(0.3f, 0, 0), true);
		CurlingTests.Near(new Vector3(1, 0, 0), ball.direction);
		RunUntil(() => ball.transform.position.x > 2);
		Swing(new Vector3(-0.3f, 0, -0.15f), true);
		Assert.True(ball.direction.x < 0);
		RunUntil(() => game.score[0] == 1);
		Assert.True(((GameController)UnityEngine.Object.FindObjectOfType(typeof(GameController))).IsGameOver());
		// The ball got past the left player, so player 0 wins.
		Assert.Equal(0, Scores().GetWinningPlayerID());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InFreePlayTheFlippedRacketStillSendsTheBallToTheOtherSide()
	{
		Level(new Vector3(-3, 0, 0), 0, 5, true);
		Host.platform = RuntimePlatform.Android;
		TennisBallBehaviour ball = Ball();
		// Free play is turned on directly on the ball.
		ball.freePlay = true;
		Host.touches.Add(new Touch { fingerId = 1, position = Scene.OnScreen(ball.transform.position) });
		Host.Step(2);
		// Holding a touch on the ball for two frames sends it toward +x.
		CurlingTests.Near(new Vector3(1, 0, 0), ball.direction);
		Host.touches.Clear();
		Host.Step();
		Swing(new Vector3(0.3f, 0, 0.15f), true);
		// The swing runs in the flipped racket's direction, yet the ball still heads almost
		// straight along +x.
		Assert.True(ball.direction.x > 0.99f);
		Assert.Empty(Host.errors);
	}
}
