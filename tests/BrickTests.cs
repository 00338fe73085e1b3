using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class BrickTests
{
	/// <summary>
	/// Passes when the two points are less than 1e-4 apart, and prints both vectors on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual); }

	static void Load(string level)
	{
		Scene.Reset();
		BrickLevels.Register();
		Host.LoadLevel(level);
	}

	/// <summary>Steps frames until the condition holds, at most the given seconds.</summary>
	static void Until(Func<bool> condition, float seconds = 5)
	{
		// At 60 steps a second, the default 5 s allows up to 300 frames. The loop stops early once
		// the condition holds, and the condition is checked once more afterwards so that a timeout
		// fails the test.
		for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Step();
		Assert.True(condition());
	}

	[Fact]
	public void AClickSpawnsAndPushesABallThatBreaksTheBrickAndLoadsTheNextWave()
	{
		Load(BrickLevels.Single);
		BrickBreakerGame game = Find<BrickBreakerGame>();
		ScoreManager score = Find<ScoreManager>();
		// This click falls inside the 0.5 s spawn delay, so the Null check after Run finds no
		// ball.
		Scene.ClickAt(new Vector3(0, 0, -3));
		Host.Run(0.5f);
		Assert.Null(Find<BrickBreakerBall2D>());
		// Once the delay has passed, a click spawns a ball at the click point, where it stays for
		// 10 frames until it is pushed.
		Scene.ClickAt(new Vector3(0, 0, -3));
		BrickBreakerBall2D ball = Find<BrickBreakerBall2D>();
		Host.Step(10);
		Near(new Vector3(0, 0, -3), ball.transform.position);
		// A click 1 unit below the ball (z = -4 against z = -3) sends it up toward the brick at z
		// = 3.
		Scene.ClickAt(new Vector3(0, 0, -4));
		Until(() => score.GetScore() > 0);
		// 25 is the score that BuildSingle gave the brick.
		Assert.Equal(25, score.GetScore());
		Host.Step();
		// GameObject.Find gives null once the brick is destroyed, and the bool conversion turns
		// that into false.
		Assert.False(GameObject.Find("Brick"));
		Assert.Equal("25", Find<FloatingNumbersBehaviour>().GetComponentInChildren<TextMesh>().text);
		Until(() => game.currentWave == 1 && GameObject.Find("Wave1Brick"));
		Host.Step(2);
		// Two frames after the wave change the ball is destroyed, yet the lives text still reads
		// 3.
		Assert.False(ball);
		Assert.Equal("3", game.lifesText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EveryMaxWavesRaisesLevelSpeedAndMultiplierAndLoadsWaveZero()
	{
		Load(BrickLevels.Single);
		BrickBreakerGame game = Find<BrickBreakerGame>();
		Scene.ClickAt(new Vector3(0, 0, -3));
		// HandleHit breaks the brick directly, with no ball involved; the argument is the
		// direction of the hit.
		Find<BrickBreakerBrickBehaviour>().HandleHit(Vector3.forward);
		Until(() => GameObject.Find("Wave1Brick"));
		Assert.Equal(1, game.currentLevel);
		// At level 1 only the first background is enabled.
		Assert.Equal(new[] { true, false }, game.backgrounds.Select(b => b.renderer.enabled));
		Find<BrickBreakerBrickBehaviour>().HandleHit(Vector3.forward);
		// With maxWaves at 2, clearing the second wave loads wave 0 at level 2, with multiplier 2
		// and the second background.
		Until(() => GameObject.Find("Wave0Brick"));
		Assert.Equal(0, game.currentWave);
		Assert.Equal(2, game.currentLevel);
		Assert.Equal(2, Find<ScoreManager>().GetMultiplier());
		Assert.Equal(new[] { false, true }, game.backgrounds.Select(b => b.renderer.enabled));
		// Waits longer than the 0.5 s spawn delay before clicking again.
		Host.Run(0.6f);
		Scene.ClickAt(new Vector3(0, 0, -3));
		Scene.ClickAt(new Vector3(0, 0, -4));
		BrickBreakerBall2D ball = Find<BrickBreakerBall2D>();
		float z = ball.transform.position.z;
		Host.Step();
		// At level 2 the ball moves 6 × 2 / 60 = 0.2 units in one 1/60 s frame, compared to 4
		// decimal places.
		Assert.Equal(6 * 2 / 60f, ball.transform.position.z - z, 4);
		float before = Find<ScoreManager>().GetScore();
		Find<BrickBreakerBrickBehaviour>().HandleHit(Vector3.forward);
		// The wave brick's default score of 10 times multiplier 2 gives 20.
		Assert.Equal(10 * 2, Find<ScoreManager>().GetScore() - before);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALostNormalBallPassesToABonusBallElseBlinksAndCostsALifeAndTheLastEndsTheGame()
	{
		Load(BrickLevels.Single);
		BrickBreakerGame game = Find<BrickBreakerGame>();
		BrickBreakerCursorBehaviour cursor = Find<BrickBreakerCursorBehaviour>();
		Scene.ClickAt(new Vector3(3, 0, -3));
		Host.Run(0.5f);
		Scene.ClickAt(new Vector3(3, 0, -3));
		// This click is above the ball (z = -2 against z = -3), so it pushes the ball down toward
		// Finish, the opposite of the first test's push.
		Scene.ClickAt(new Vector3(3, 0, -2));
		// A second ball from the cursor's prefab is placed at (5, 0, 4.5) with zero direction, so
		// it sits still. The wait ends when its bonusBall flag clears, which happens as the normal
		// ball is lost; after that one ball remains and no life is lost.
		var bonus = ((Transform)UnityEngine.Object.Instantiate(cursor.ballPrefab, new Vector3(5, 0, 4.5f), Quaternion.identity)).GetComponent<BrickBreakerBall2D>();
		bonus.direction = Vector3.zero;
		Until(() => !bonus.bonusBall);
		Host.Step(2);
		Assert.Single(All<BrickBreakerBall2D>());
		Assert.Equal("3", game.lifesText.text);

		// A click 1 unit above the former bonus ball sends it down as well. This time the loss
		// costs a life (3 to 2), the ball's alpha drops below 0.5 within 0.5 s, and the ball is
		// gone within 1.5 s.
		Scene.ClickAt(new Vector3(5, 0, 5.5f));
		Until(() => game.lifesText.text == "2");
		Until(() => bonus.childTransform.renderer.material.color.a < 0.5f, 0.5f);
		Until(() => !bonus, 1.5f);

		// With numberOfBalls at 0, the next ball lost ends the game, and the lives text then reads
		// 0.
		game.numberOfBalls = 0;
		Scene.ClickAt(new Vector3(0, 0, -3));
		Scene.ClickAt(new Vector3(0, 0, -2));
		Until(() => Find<GameController>().IsGameOver());
		Assert.Equal("0", game.lifesText.text);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Renders one row as 14 characters: # for each column holding a block and . for an empty one,
	/// using the bool conversion of GetBlockAt's result.
	/// </summary>
	static string Row(MultiplayerGrid grid, int y) { return string.Concat(Enumerable.Range(0, 14).Select(x => grid.GetBlockAt(x, y) ? "#" : ".")); }

	[Fact]
	public void TwoPlayerBallPushesBlocksUntilOneScoresAtTheSideAndEndsTheGame()
	{
		Load(BrickLevels.Multi);
		MultiplayerGrid grid = Find<MultiplayerGrid>();
		// Moves player one's ball start onto row 1 of the grid (z = -3.5 + 1 = -2.5).
		grid.ballPosition1.position = new Vector3(-5.5f, 0, -2.5f);
		// 240 frames are 4 s.
		Host.Step(240);
		Assert.Equal(2, All<BrickBreakerBall2D>().Length);
		// With seed 1, row 1 holds blocks in columns 4, 5, 8 and 9.
		Assert.Equal("....##..##....", Row(grid, 1));
		MultiplayerBlock first = grid.GetBlockAt(4, 1);
		// Column 4, row 1 lies at (-6.5 + 4, 0, -3.5 + 1).
		Near(new Vector3(-2.5f, 0, -2.5f), first.transform.position);
		Scene.ClickAt(new Vector3(0, 0, 7));
		Until(() => first.x == 5, 2);
		// Both blocks of the left pair move one column right, from columns 4 and 5 to 5 and 6,
		// while columns 8 and 9 stay as they were.
		Assert.Equal(".....##.##....", Row(grid, 1));
		Host.Step(6);
		// Six frames after the index changes, the block is still between column 4 (x = -2.5) and
		// column 5 (x = -1.5), so it slides rather than jumps.
		Assert.InRange(first.transform.position.x, -2.49f, -1.51f);
		Until(() => Find<GameController>().IsGameOver(), 20);
		Assert.Equal(1, Find<ScoreManager>().GetScore(0));
		Assert.Equal(0, Find<ScoreManager>().GetScore(1));
		Assert.True(grid.GetBlockAt(12, 1).blinking);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GridBordersWrapAndColumnOneScoresForTheOtherPlayerAndResets()
	{
		Load(BrickLevels.Multi);
		// Raising targetScore to 2 lets play go on after the single point this test scores.
		Find<BrickBreakerGameMP>().targetScore = 2;
		MultiplayerGrid grid = Find<MultiplayerGrid>();
		ScoreManager score = Find<ScoreManager>();
		Host.Step(240);
		grid.CreateBlockAt(13, 0);
		grid.CreateBlockAt(12, 7);
		MultiplayerBlock right = grid.GetBlockAt(13, 0), top = grid.GetBlockAt(12, 7);
		// A push right at column 13 leaves x at 13, and index -1 wraps to column 13 (14 - 1).
		right.HandleHit(Vector3.right);
		Assert.Equal(13, right.x);
		Assert.Same(right, grid.GetBlockAt(-1, 0));
		// At the top row, 7, a forward push leaves y at 7.
		top.HandleHit(Vector3.forward);
		Assert.Equal(7, top.y);
		// A push of (0.5, 0, -1) moves the block one row down, from (12, 7) to (12, 6), rather
		// than sideways.
		top.HandleHit(new Vector3(0.5f, 0, -1));
		Assert.False(grid.GetBlockAt(12, 7));
		Assert.Same(top, grid.GetBlockAt(12, 6));

		grid.CreateBlockAt(1, 4);
		grid.CreateBlockAt(12, 4);
		// Pushing the block in column 1 right and the one in column 12 left scores nothing for
		// either player.
		grid.GetBlockAt(1, 4).HandleHit(Vector3.right);
		grid.GetBlockAt(12, 4).HandleHit(Vector3.left);
		Assert.Equal(new[] { 0f, 0f }, new[] { score.GetScore(0), score.GetScore(1) });

		grid.CreateBlockAt(0, 3);
		grid.CreateBlockAt(1, 3);
		grid.CreateBlockAt(2, 3);
		MultiplayerBlock[] row = { grid.GetBlockAt(0, 3), grid.GetBlockAt(1, 3), grid.GetBlockAt(2, 3) };
		// With columns 0 to 2 of row 3 filled, pushing column 0 left gives no point. Pushing
		// column 2 left leaves the row unchanged but gives player 1 a point and sets columns 1 and
		// 2 blinking, but not column 0.
		row[0].HandleHit(Vector3.left);
		Assert.Equal(0, score.GetScore(1));
		row[2].HandleHit(Vector3.left);
		Assert.Equal("###...........", Row(grid, 3));
		Assert.Equal(new[] { 0f, 1f }, new[] { score.GetScore(0), score.GetScore(1) });
		Assert.Equal(new[] { false, true, true }, row.Select(b => b.blinking));
		// After 4 s all three blocks are destroyed, yet blocks are still left in the grid.
		Host.Run(4);
		Assert.All(row, b => Assert.False(b));
		Assert.NotEmpty(All<MultiplayerBlock>());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FallingBallWaitsOnTheCursorShootsOnClickAndATargetCostsALife()
	{
		Load(BrickLevels.Falling);
		BrickBreakerBallBehaviour ball = Find<BrickBreakerBallBehaviour>();
		// The mouse is placed over the world point (2, 0, 1).
		Vector3 screen = Scene.OnScreen(new Vector3(2, 0, 1));
		Host.mousePosition = screen;
		Host.Step(2);
		// The waiting ball follows the cursor at y = -1.99.
		Near(new Vector3(2, -1.99f, 1), ball.transform.position);
		Assert.Equal("Lives: 3", ball.livesGUI.text);
		// The click shoots the ball down toward the Target floor at y = -6, and reaching it costs
		// a life within 1 s.
		Host.Click(screen);
		Until(() => ball.livesGUI.text == "Lives: 2", 1);
		Host.Step();
		Assert.True(ball.direction.y > 0);
		Until(() => ball.transform.position.y > -1, 1);
		// Above y = -1 the ball uses the hitable material, and a click then turns it downward.
		Assert.Same(ball.hitableMaterial, ball.renderer.material);
		Host.Click(screen);
		Assert.True(ball.direction.y < 0);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Each row gives a mode and the expected x and y of the direction after the second click, 0.4
	/// right of the first, compared to 3 decimals. In Direction mode this is the 45° unit vector
	/// down and left. A third click on the now falling ball must leave its direction unchanged.
	/// </summary>
	[Theory]
	[InlineData(BrickBreakerBallBehaviour.ReflectionMode.FlatReflection, 0, -1)]
	[InlineData(BrickBreakerBallBehaviour.ReflectionMode.Direction, -0.7071f, -0.7071f)]
	[InlineData(BrickBreakerBallBehaviour.ReflectionMode.DirectionalReflection, -0.6897f, -0.7241f)]
	public void ARisingBallClickedIsRedirectedByTheReflectionModeAFallingOneIsNot(BrickBreakerBallBehaviour.ReflectionMode mode, float x, float y)
	{
		Load(BrickLevels.Falling);
		BrickBreakerBallBehaviour ball = Find<BrickBreakerBallBehaviour>();
		ball.reflectionMode = mode;
		ball.direction = Vector3.up;
		Host.Click(Scene.OnScreen(Vector3.zero));
		Host.Click(Scene.OnScreen(new Vector3(0.4f, 0, 0)));
		Assert.Equal(x, ball.direction.x, 3);
		Assert.Equal(y, ball.direction.y, 3);
		Vector3 falling = ball.direction;
		Host.Click(Scene.OnScreen(new Vector3(0.4f, 0, 0)));
		Assert.Equal(falling, ball.direction);
		Assert.Empty(Host.errors);
	}
}
