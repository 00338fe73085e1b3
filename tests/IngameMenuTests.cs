/*
 * These tests drive the in-game menu through the simulated Host: start, pause and resume, the
 * power-up display, game over, high-score name entry, restart and quit, the two-player result
 * screen, HighScoreManager storage, and F10 screenshots. Game registers a "Game" level with a
 * 1-second timer, loads it, steps once, and returns whichever IngameMenu the level ended up with.
 * Clicks are screen points, keys go through Press, and time advances through Step or Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Menus;

public class IngameMenuTests
{
	/// <summary>
	/// Clicking MenuButton opens the pause menu and clicking Middle starts the game, as the tests
	/// below show.
	/// </summary>
	static readonly Vector3 MenuButton = new Vector3(760, 560, 0), Middle = new Vector3(400, 300, 0);

	/// <summary>A "Game" level of 1 s, its menu hidden as the scene keeps it; two-player with IngameMenuMP.</summary>
	static IngameMenu Game(System.Action build = null, bool mp = false)
	{
		// Reset registers "Proxy" and "MainMenu", which restart and quit need as load targets.
		Reset();
		Host.RegisterLevel("Game", () =>
		{
			if (build != null) build();
			Scene.Shared<GameController>("Game");
			Scene.Make("Timer").AddComponent<TimeRemaining>().totalTime = 1;
			IngameMenu menu = Scene.Find<IngameMenu>();
			if (mp)
			{
				// DestroyImmediate removes the single-player menu at once, so Find at the end of
				// Game returns only the IngameMenuMP.
				Object.DestroyImmediate(menu.gameObject);
				IngameMenuMP m = Scene.Menu<IngameMenuMP>();
				m.winningPlayerAnchor = Scene.Text("Winner", m.transform).transform;
				m.playerScoresAnchor = Scene.Text("Scores", m.transform).transform;
				m.winnerTextAnchor = Scene.Text("WinnerLabel", m.transform).transform;
				m.scoreBackgroundTextureRed = Scene.Visual("Red", m.transform);
				menu = m;
			}
			menu.quitConfirmButton.visible = menu.quitDenyButton.visible = true;
			menu.gamePausedText.enabled = menu.newHighscoreText.enabled = menu.gameOverText.renderer.enabled = false;
			menu.scrollTime = 0.5f;
		});
		Host.LoadLevel("Game");
		// A single step lets the new level's components start before the test reads them.
		Host.Step();
		return Scene.Find<IngameMenu>();
	}

	[Fact]
	public void StartPausePowerUpGameOverNameEntryAndRestart()
	{
		IngameMenu menu = Game();
		GameController game = Scene.Find<GameController>();
		Assert.True(menu.gameStartedText.enabled && menu.swatIconTexture.renderer.enabled && !game.gameStarted);
		Host.Click(Middle);
		Host.Run(0.3f);
		Assert.False(!game.gameStarted || menu.gameStartedText.enabled || menu.swatIconTexture.renderer.enabled || menu.overlayTexture.renderer.enabled);
		Host.Click(MenuButton);
		Assert.True(game.IsPaused() && Time.timeScale == 0 && menu.pauseRoot.gameObject.active && menu.gamePausedText.enabled && menu.overlayTexture.renderer.enabled);
		Assert.False(menu.quitConfirmButton.buttonDown.renderer.enabled);
		Scene.ClickAt(menu.quitDenyButton.transform.position);
		Assert.False(game.IsPaused() || Time.timeScale == 0 || menu.pauseRoot.gameObject.active || menu.gamePausedText.enabled || menu.overlayTexture.renderer.enabled);
		// The power-up lasts 0.5 s: at 0.25 s it is visible with _Cutoff near halfway, and by 0.55
		// s it is hidden.
		menu.ShowPowerUp(0.5f);
		Host.Run(0.25f);
		Assert.True(menu.powerUpTexture.renderer.enabled);
		Assert.InRange(menu.powerUpTexture.renderer.sharedMaterial.GetFloat("_Cutoff"), 0.4f, 0.6f);
		Host.Run(0.3f);
		Assert.False(menu.powerUpTexture.renderer.enabled);
		Scene.Find<ScoreManager>().AddScore(42);
		// By now the 1 s timer has run out, so the game is over; with no stored table, 42 counts
		// as a new high score.
		Host.Run(1.2f);
		Assert.True(game.IsGameOver() && menu.gameOverText.renderer.enabled && menu.newHighscoreText.enabled && menu.confirmButton.visible && !menu.restartButton.visible);
		Assert.Contains("Score: 42", menu.gameOverText.text);
		ScoreSelector first = menu.scoreSelectorsTransforms[0].GetComponent<ScoreSelector>();
		// Up, down, down, up, up is a net one step up, which takes the first letter from A to B;
		// the untouched letters stay A, giving "BAA".
		foreach (ButtonBehaviour b in new[] { first.upButton, first.downButton, first.downButton, first.upButton, first.upButton })
			Scene.ClickAt(b.transform.position);
		Scene.ClickAt(menu.confirmButton.transform.position);
		Assert.Equal("BAA", PlayerPrefs.GetString("PlayerNameID"));
		// Each table row is "rank) - name" with the score on a parallel line in the second label.
		Assert.Equal(new[] { "1) - BAA\n", "42\n" }, new[] { menu.highscoreLabel.text, menu.highscoreScoresLabel.text });
		Assert.True(menu.restartButton.visible && !menu.newHighscoreText.enabled);
		Assert.True(menu.restartButton.buttonUp.renderer.enabled && !menu.restartButton.buttonDown.renderer.enabled);
		Scene.ClickAt(menu.restartButton.transform.position);
		Host.Run(0.4f);
		// A restart builds a new GameController and sets the time scale back to 1 from the paused
		// 0.
		Assert.True(Application.loadedLevelName == "Game" && Scene.Find<GameController>() != game && Time.timeScale == 1);
		menu = Scene.Find<IngameMenu>();
		Host.Click(Middle);
		Host.Click(MenuButton);
		Scene.ClickAt(menu.quitConfirmButton.transform.position);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EscapeAndPauseKeyPauseHighScoresShowSortedALowScoreTakesNoNameAndEscapeLeaves()
	{
		IngameMenu menu = Game(() =>
		{
			HighScoreManager scores = Scene.Make("Scores").AddComponent<HighScoreManager>();
			// Ten entries scoring 10 to 100 fill the table, so a score of 5 ranks below all of
			// them and no name is asked for.
			for (int i = 1; i <= 10; i++) scores.AddHighScore(new HighScoreEntry { gameName = "Game", playerName = "P" + i, score = i * 10 });
		});
		Scene.Find<ScoreManager>().AddScore(5);
		Host.Click(Middle);
		// Each press of Escape or P flips the paused state, so two of each leave the game running.
		foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.Escape, KeyCode.P, KeyCode.P })
		{
			bool paused = menu.pauseRoot.gameObject.active;
			Press(key);
			Assert.True(Scene.Find<GameController>().IsPaused() != paused && menu.pauseRoot.gameObject.active != paused);
		}
		Host.Run(1.2f);
		Assert.StartsWith("1) - P10\n2) - P9\n", menu.highscoreLabel.text);
		Assert.StartsWith("100\n90\n", menu.highscoreScoresLabel.text);
		Assert.True(menu.restartButton.visible && !menu.confirmButton.visible && !menu.newHighscoreText.enabled);
		// At game over, Escape leaves for MainMenu.
		Press(KeyCode.Escape);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WhenLowerScoresAreBetterALowScoreTakesTheWorstPlace()
	{
		IngameMenu menu = Game(() =>
		{
			HighScoreManager scores = Scene.Make("Scores").AddComponent<HighScoreManager>();
			// Both the manager and the menu are set so that lower is better; 5 becomes the best
			// score and 100, now the worst, drops out.
			scores.highestTop = false;
			for (int i = 1; i <= 10; i++) scores.AddHighScore(new HighScoreEntry { gameName = "Game", playerName = "P" + i, score = i * 10 });
		});
		menu.highscoreHighestTop = false;
		Scene.Find<ScoreManager>().AddScore(5);
		Host.Click(Middle);
		Host.Run(1.2f);
		Assert.True(menu.newHighscoreText.enabled && menu.confirmButton.visible);
		Scene.ClickAt(menu.confirmButton.transform.position);
		Assert.StartsWith("5\n10\n", menu.highscoreScoresLabel.text);
		Assert.EndsWith("90\n", menu.highscoreScoresLabel.text);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(20, 10, true, 0, "Player 1 wins!")]
	[InlineData(10, 20, true, 0, "Player 2 wins!")]
	[InlineData(10, 10, true, 0, "Draw!")]
	[InlineData(0, 0, false, 1, "Player 2 wins!")]
	[InlineData(0, 0, false, -1, "Draw!")]
	public void TwoPlayerResultShowsTheWinnerAndBothScores(int first, int second, bool byScore, int winner, string result)
	{
		IngameMenuMP menu = (IngameMenuMP)Game(() =>
		{
			ScoreManager score = Scene.Make("ScoreManager").AddComponent<ScoreManager>();
			score.numberOfPlayers = 2;
			score.scoreText3D = Scene.Text("Score").transform;
		}, true);
		// When the result isn't based on score, winningPlayerID decides it: 1 means player 2 wins,
		// −1 means a draw, and the scores text stays empty.
		menu.isResultBasedOnScore = byScore;
		menu.winningPlayerID = winner;
		Host.Click(Middle);
		ScoreManager scores = Scene.Find<ScoreManager>();
		// With a multiplier of 2.5, adding first·2/5 reproduces first. For example, 20·2/5 = 8 and
		// 8·2.5 = 20, and 10 gives 4, then 10.
		scores.SetMultiplier(2.5f);
		scores.AddScore(first * 2 / 5, 0);
		scores.AddScore(second * 2 / 5, 1);
		Host.Run(1.1f);
		Assert.Equal(result, menu.winningPlayerAnchor.GetComponent<TextMesh>().text);
		Assert.Equal("Winner", menu.winnerTextAnchor.GetComponent<TextMesh>().text);
		Assert.Equal(byScore ? "Scores\nPlayer 1: " + first + "\nPlayer 2: " + second : "", menu.playerScoresAnchor.GetComponent<TextMesh>().text);
		// On the result screen the in-game score text is hidden and restart is offered.
		Assert.True(menu.restartButton.visible && !scores.scoreText3D.renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HighScoresAddReplaceTheWorstReadTenClearAndStayAcrossRuns()
	{
		Scene.Reset();
		HighScoreManager scores = Scene.Make("Scores").AddComponent<HighScoreManager>();
		System.Func<string, int[]> read = game => scores.GetHighScores(game).Select(e => e.score).ToArray();
		System.Action<string, int> add = (game, score) => scores.AddHighScore(new HighScoreEntry { gameName = game, playerName = "P" + score, score = score });
		scores.maxNumberOfScores = 3;
		// With room for three, the fourth entry, 5, takes the slot of the lowest entry, 10; the
		// order read back is storage order, not a sorted one.
		foreach (int score in new[] { 30, 10, 20, 5 }) add("A", score);
		Assert.Equal(new[] { 30, 5, 20 }, read("A"));
		scores.highestTop = false;
		// With lower now better, the worst entry is 30, so 7 takes its slot.
		add("A", 7);
		Assert.Equal(new[] { 7, 5, 20 }, read("A"));
		scores.maxNumberOfScores = 12;
		for (int i = 0; i < 12; i++) add("B", i);
		// Only ten entries come back even though maxNumberOfScores is 12.
		Assert.Equal(Enumerable.Range(0, 10), read("B"));
		scores.ClearHighScores("B");
		Assert.Empty(read("B"));
		// Host.Reset stands for a new run; game "A" still reads back its entries, and "B" stays
		// cleared.
		Host.Reset();
		Assert.Equal(new[] { 7, 5, 20 }, read("A"));
	}

	[Fact]
	public void F10WritesTheNextNumberedScreenshot()
	{
		// The screenshots are written to the current directory, so a temporary directory is made
		// current and then removed.
		string dir = System.IO.Directory.CreateTempSubdirectory().FullName, cwd = System.IO.Directory.GetCurrentDirectory();
		System.IO.Directory.SetCurrentDirectory(dir);
		try
		{
			Game();
			Press(KeyCode.F10);
			// The second screenshot is numbered _002, so numbering continues after Host.Reset
			// instead of starting again.
			Host.Reset();
			Host.RegisterLevel("Game", () => Scene.Shared<GameController>());
			Host.LoadLevel("Game");
			Press(KeyCode.F10);
			Assert.Equal(new[] { "FlySwatterScreenShot_001.png", "FlySwatterScreenShot_002.png" }, System.IO.Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).OrderBy(f => f));
		}
		finally
		{
			// The test leaves the directory before deleting it.
			System.IO.Directory.SetCurrentDirectory(cwd);
			System.IO.Directory.Delete(dir, true);
		}
		Assert.Empty(Host.errors);
	}
}
