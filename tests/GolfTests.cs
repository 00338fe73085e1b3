/*
 * Plays the golf scenes from the menu through the courses and restarts. Start resets the scene,
 * registers GolfLevel, loads the menu and presses a button. Reach steps until a level is loaded
 * and clicks its startup screen away. Swing drags the pointer across a ball, and Rest waits for
 * that ball's turn to end. A theory checks the winner rule of both score managers directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;

public class GolfTests
{
	/// <summary>
	/// Sorting by index makes element 0 the first player's ball.
	/// </summary>
	static GolfBallControllerBehaviour[] Balls() { return Object.FindObjectsOfType(typeof(GolfBallControllerBehaviour)).Cast<GolfBallControllerBehaviour>().OrderBy(b => b.index).ToArray(); }

	/// <summary>Holds the button down left of the ball, sweeps right across it at step units a frame and lets go.</summary>
	static void Swing(GolfBallControllerBehaviour ball, float step = 0.25f)
	{
		Vector3 through = ball.transform.position;
		// The pointer starts 14 steps left of the ball and moves one step right per frame for 16
		// frames, ending 2 steps past it; with the default step of 0.25 that runs from -3.5 to
		// +0.5 units.
		Host.mousePosition = Scene.OnScreen(through - new Vector3(14 * step, 0, 0));
		Host.mouseButtons[0] = true;
		for (int i = 0; i < 16; i++)
		{
			Host.Step();
			Host.mousePosition = Scene.OnScreen(through - new Vector3((13 - i) * step, 0, 0));
		}
		Host.mouseButtons[0] = false;
		Host.Step();
	}

	static void Until(System.Func<bool> done)
	{
		// Runs at most 600 frames, then always one more step; it does not fail on its own, so
		// callers assert afterwards.
		for (int i = 0; i < 600 && !done(); i++) Host.Step();
		Host.Step();
	}

	/// <summary>Steps until the ball has stopped and its turn is over (or the level changes).</summary>
	static void Rest(GolfBallControllerBehaviour ball)
	{
		Until(() => !ball || !ball.IsEnabled());
	}

	/// <summary>Steps until the named level is loaded and clicks its startup screen away.</summary>
	static void Reach(string level)
	{
		Until(() => Application.loadedLevelName == level);
		Assert.Equal(level, Application.loadedLevelName);
		Host.Click(new Vector3(400, 100, 0));
		Host.Step(3);
	}

	/// <summary>Clicks a screen point of the golf menu (the one-player button is at 280,300, the two-player one at 520,300).</summary>
	static void Start(Vector3 click, string tutorial)
	{
		Scene.Reset();
		GolfLevel.Register();
		Host.LoadLevel("MainMenuGolf");
		Host.Step();
		Host.Click(click);
		Reach(tutorial);
	}

	[Fact]
	public void OnePlayerPlaysTheTutorialAndTwoCoursesKeepingStrokesThenRestarts()
	{
		Start(new Vector3(280, 300, 0), "Mini-golfTutorial");
		GolfGameController golf = Find<GolfGameController>();
		Assert.Equal(3, golf.coursesToPlay);
		Swing(Balls()[0]);
		Assert.Equal(1, Find<ScoreManager>().GetScore());
		Assert.True(Find<GolfBallHitParticle>().renderer.material.color.a > 0);
		Reach("Mini-golf1");
		GolfScoreManager score = Find<GolfScoreManager>();
		GolfBallControllerBehaviour ball = Balls()[0];
		// A swing with a step of 0.12 falls short of the hole 2 units away, so the ball comes to
		// rest unholed and stays enabled for a second stroke.
		Swing(ball, 0.12f);
		Rest(ball);
		Assert.False(ball.childTransform.GetComponent<GolfBallBehaviour>().ballPut);
		Assert.True(ball.IsEnabled());
		Swing(ball);
		Assert.Equal("2", score.scoreText3D.GetComponent<TextMesh>().text);
		Reach("Mini-golf2");
		// The GolfScoreManager is carried into the next course and still holds 2 strokes.
		Assert.Same(score, Find<GolfScoreManager>());
		Assert.Equal(2, score.GetScore());
		Swing(Balls()[0]);
		GameController game = Find<GameController>();
		Until(() => game.IsGameOver());
		Assert.True(game.IsGameOver());
		// The total is the two strokes of course 1 plus the one stroke of course 2; the tutorial
		// stroke is not counted.
		Assert.Equal(3, game.GetScore());
		IngameMenu menu = Find<IngameMenu>();
		Assert.EndsWith(" 3", menu.gameOverText.text);
		Scene.ClickAt(menu.confirmButton.transform.position);
		Scene.ClickAt(menu.restartButton.transform.position);
		Host.Step();
		Assert.Equal("0", score.scoreText3D.GetComponent<TextMesh>().text);
		Reach("Mini-golfTutorial");
		Assert.Null(Find<GolfScoreManager>());
		Assert.Equal(0, golf.currentCourse);
		Assert.Equal(4, GolfLevel.proxyLoads);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwoPlayersTakeTurnsAndTheFewestStrokesWin()
	{
		Start(new Vector3(520, 300, 0), "Mini-golfMPTutorial");
		GolfBallControllerBehaviour[] balls = Balls();
		Swing(balls[0]);
		Rest(balls[0]);
		Swing(balls[1]);
		Assert.Equal(new float[] { 1, 1 }, new[] { Find<ScoreManager>().GetScore(0), Find<ScoreManager>().GetScore(1) });
		Reach("Mini-golfMP1");
		balls = Balls();
		Assert.True(balls[0].IsEnabled());
		// On a course, player 1 plays first, and a swing at the disabled second ball adds no
		// stroke.
		Assert.False(balls[1].IsEnabled());
		Swing(balls[1]);
		Assert.Equal(0, Find<GolfScoreManager>().GetScore(1));
		Swing(balls[0]);
		Rest(balls[0]);
		Assert.True(balls[1].IsEnabled());
		// The ball whose turn it is shows redder than the other.
		Assert.True(balls[1].renderer.material.color.r > balls[0].renderer.material.color.r);
		Swing(balls[1], 0.12f);
		Rest(balls[1]);
		// Player 1 has already holed out, so after player 2's short stroke the turn stays with
		// player 2.
		Assert.True(balls[1].IsEnabled());
		Assert.False(balls[0].IsEnabled());
		Swing(balls[1]);
		GameController game = Find<GameController>();
		Until(() => game.IsGameOver());
		IngameMenuMP menu = Find<IngameMenuMP>();
		Assert.Equal("Player 1 wins!", menu.winningPlayerAnchor.GetComponent<TextMesh>().text);
		// Player 1 holed in 1 stroke and player 2 in 2, so the fewer strokes win.
		Assert.EndsWith("Player 1: 1\nPlayer 2: 2", menu.playerScoresAnchor.GetComponent<TextMesh>().text);
		Scene.ClickAt(menu.restartButton.transform.position);
		Reach("Mini-golfMPTutorial");
		Assert.Null(Find<GolfScoreManager>());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGuiMenuSetsTheCourseCountAndStartsTheFirstLevel()
	{
		Start(new Vector3(400, 100, 0), "Mini-golfTutorial");
		Assert.Equal(2, Find<GolfGameController>().coursesToPlay);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APressOnTheBallLaunchesOnReleaseAndALostBallReturnsToItsTee()
	{
		Scene.Reset();
		GolfLevel.Register();
		Host.LoadLevel("Mini-golf1");
		Reach("Mini-golf1");
		GolfBallControllerBehaviour ball = Balls()[0];
		// The ball body is dropped below the floor; two frames later it must be back on the tee
		// and at rest.
		ball.childTransform.position = new Vector3(0, -3, 0);
		Host.Step(2);
		Assert.Equal(GolfLevel.Tee, ball.childTransform.position);
		Assert.Equal(Vector3.zero, ball.childTransform.rigidbody.velocity);
		Host.mousePosition = Scene.OnScreen(ball.transform.position);
		Host.mouseButtons[0] = true;
		for (int i = 1; i <= 10; i++)
		{
			Host.Step();
			Host.mousePosition = Scene.OnScreen(GolfLevel.Tee + new Vector3(0.2f * i, 0, 0));
		}
		GolfScoreManager score = Find<GolfScoreManager>();
		// Holding and dragging alone counts no stroke, because the launch comes on release.
		Assert.Equal(0, score.GetScore() + score.GetTotalScore());
		Host.mouseButtons[0] = false;
		Host.Step();
		Assert.True(ball.childTransform.rigidbody.velocity.x > 5);
		Rest(ball);
		Assert.Equal("1", score.scoreText3D.GetComponent<TextMesh>().text);
		Assert.True(ball.childTransform.GetComponent<GolfBallBehaviour>().ballPut);
		Host.Run(2.2f);
		// A course loaded directly goes to MainMenu within 2.2 seconds once its ball is holed.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(true, new float[] { 3, 2 }, 1)]
	[InlineData(true, new float[] { 2, 2 }, -1)]
	[InlineData(true, new float[] { 2, 1, 1 }, -1)]
	[InlineData(false, new float[] { 3, 2 }, 0)]
	public void TheFewestStrokesWinAndATieIsADraw(bool golf, float[] scores, int winner)
	{
		Scene.Reset();
		ScoreManager manager = null;
		Host.Build(() => manager = golf ? Scene.Make("Golf").AddComponent<GolfScoreManager>() : Scene.Make("Score").AddComponent<ScoreManager>());
		manager.numberOfPlayers = scores.Length;
		Host.Step();
		for (int i = 0; i < scores.Length; i++) manager.SetScore(scores[i], i);
		// With a GolfScoreManager the fewest strokes win, and a tie for the fewest gives -1, as
		// with 2,1,1; the plain ScoreManager picks the highest score, which is player 0 with 3.
		Assert.Equal(winner, manager.GetWinningPlayerID());
	}
}
