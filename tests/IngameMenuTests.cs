using System.Linq;
using UnityEngine;
using Xunit;

public class IngameMenuTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType(typeof(T)) as T; }
	static readonly Vector3 MenuButton = new Vector3(760, 560, 0);

	/// <summary>A timed game level "Game" (its menu hidden as the scene keeps it), "Proxy" and "MainMenu".</summary>
	public static void Levels(System.Action build = null, float time = 1)
	{
		Scene.Reset();
		Host.RegisterLevel("MainMenu", () => Scene.Make("Main Camera").AddComponent<Camera>().tag = "MainCamera");
		Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>());
		Host.RegisterLevel("Game", () =>
		{
			if (build != null) build();
			Scene.Shared<GameController>("Game");
			IngameMenu menu = Find<IngameMenu>();
			menu.quitConfirmButton.visible = menu.quitDenyButton.visible = true;
			menu.gamePausedText.enabled = menu.newHighscoreText.enabled = false;
			foreach (Component c in new Component[] { menu.gameOverText, menu.highscoreLabel, menu.highscoreScoresLabel, menu.scoreBackgroundTexture, menu.restartButton.buttonUp, menu.restartButton.buttonDown, menu.confirmButton.buttonUp, menu.confirmButton.buttonDown })
				c.renderer.enabled = false;
			menu.scrollTime = 0.5f;
			Scene.Make("Timer").AddComponent<TimeRemaining>().totalTime = time;
		});
		Host.RegisterLevel("MP", () =>
		{
			build();
			Scene.Shared<GameController>("MP");
			Object.DestroyImmediate(GameObject.Find("IngameMenu"));
			IngameMenuMP menu = Scene.Menu<IngameMenuMP>();
			menu.winningPlayerAnchor = Scene.Text("Winner", menu.transform).transform;
			menu.playerScoresAnchor = Scene.Text("Scores", menu.transform).transform;
			menu.winnerTextAnchor = Scene.Text("WinnerLabel", menu.transform).transform;
			menu.scoreBackgroundTextureRed = Scene.Visual("Red", menu.transform);
			Scene.Make("Timer").AddComponent<TimeRemaining>().totalTime = time;
		});
		Host.LoadLevel("Game");
		Host.Step();
	}

	[Fact]
	public void StartPausePowerUpGameOverNameEntryAndRestart()
	{
		Levels();
		IngameMenu menu = Find<IngameMenu>();
		GameController game = Find<GameController>();
		Assert.True(menu.gameStartedText.enabled && menu.swatIconTexture.renderer.enabled && !game.gameStarted);
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(0.3f);
		Assert.True(game.gameStarted);
		Assert.False(menu.gameStartedText.enabled || menu.swatIconTexture.renderer.enabled || menu.overlayTexture.renderer.enabled);
		Host.Click(MenuButton);
		Assert.True(game.IsPaused() && menu.pauseRoot.gameObject.active && menu.gamePausedText.enabled && menu.overlayTexture.renderer.enabled);
		Assert.Equal(0, Time.timeScale);
		Scene.ClickAt(menu.quitDenyButton.transform.position);
		Assert.False(game.IsPaused() || menu.pauseRoot.gameObject.active || menu.gamePausedText.enabled || menu.overlayTexture.renderer.enabled);
		Assert.Equal(1, Time.timeScale);
		menu.ShowPowerUp(0.5f);
		Host.Run(0.25f);
		Assert.True(menu.powerUpTexture.renderer.enabled && menu.timerVisiblity > 0.4f && menu.timerVisiblity < 0.6f);
		Assert.InRange(menu.powerUpTexture.renderer.sharedMaterial.GetFloat("_Cutoff"), menu.timerVisiblity - 0.05f, menu.timerVisiblity);
		Host.Run(0.3f);
		Assert.False(menu.powerUpTexture.renderer.enabled);
		Find<ScoreManager>().AddScore(42);
		Host.Run(1.2f);
		Assert.True(game.IsGameOver() && menu.gameOverText.renderer.enabled);
		Assert.Contains("Score: 42", menu.gameOverText.text);
		Assert.True(menu.newHighscoreText.enabled && menu.confirmButton.visible && !menu.restartButton.visible);
		ScoreSelector first = menu.scoreSelectorsTransforms[0].GetComponent<ScoreSelector>();
		Assert.True(first.textMesh.renderer.enabled);
		Scene.ClickAt(first.upButton.transform.position);
		Scene.ClickAt(first.downButton.transform.position);
		Scene.ClickAt(first.downButton.transform.position);
		Assert.Equal(" ", first.textMesh.text);
		Scene.ClickAt(first.upButton.transform.position);
		Scene.ClickAt(first.upButton.transform.position);
		Assert.Equal("B", first.textMesh.text);
		Scene.ClickAt(menu.confirmButton.transform.position);
		Assert.Equal("BAA", PlayerPrefs.GetString("PlayerNameID"));
		Assert.Equal(42, Find<HighScoreManager>().GetHighScores("Game").Single().score);
		Assert.Contains("1) - BAA", menu.highscoreLabel.text);
		Assert.True(menu.restartButton.visible && !menu.newHighscoreText.enabled);
		Scene.ClickAt(menu.restartButton.transform.position);
		Host.Run(0.4f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.NotSame(game, Find<GameController>());
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EscapeAndPauseKeyPauseAndQuitConfirmLoadsTheMenu()
	{
		Levels();
		IngameMenu menu = Find<IngameMenu>();
		GameController game = Find<GameController>();
		Host.Click(new Vector3(400, 300, 0));
		foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.P })
		{
			Host.keys.Add(key);
			Host.Step();
			Host.keys.Clear();
			Host.Step();
			Assert.True(game.IsPaused() && menu.pauseRoot.gameObject.active && Time.timeScale == 0);
			Host.keys.Add(key);
			Host.Step();
			Host.keys.Clear();
			Host.Step();
			Assert.False(game.IsPaused() || menu.pauseRoot.gameObject.active || Time.timeScale == 0);
		}
		Host.Click(MenuButton);
		Scene.ClickAt(menu.quitConfirmButton.transform.position);
		Assert.True(game.loadingLevel);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HighScoresShowSortedAndALowScoreTakesNoName()
	{
		Levels(() =>
		{
			HighScoreManager scores = Scene.Make("Scores").AddComponent<HighScoreManager>();
			for (int i = 1; i <= 10; i++) scores.AddHighScore(new HighScoreEntry { gameName = "Game", playerName = "P" + i, score = i * 10 });
		});
		Find<ScoreManager>().AddScore(5);
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(1.2f);
		IngameMenu menu = Find<IngameMenu>();
		Assert.StartsWith("1) - P10\n2) - P9\n", menu.highscoreLabel.text);
		Assert.StartsWith("100\n90\n", menu.highscoreScoresLabel.text);
		Assert.False(menu.newHighscoreText.enabled || menu.confirmButton.visible);
		Assert.True(menu.restartButton.visible);
		Host.Click(MenuButton);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(20, 10, true, 0, "Player 1 wins!")]
	[InlineData(10, 20, true, 0, "Player 2 wins!")]
	[InlineData(10, 10, true, 0, "Draw!")]
	[InlineData(0, 0, false, 1, "Player 2 wins!")]
	[InlineData(0, 0, false, -1, "Draw!")]
	public void TwoPlayerResultShowsTheWinnerAndBothScores(int first, int second, bool byScore, int setWinner, string result)
	{
		Levels(() =>
		{
			ScoreManager score = Scene.Make("ScoreManager").AddComponent<ScoreManager>();
			score.numberOfPlayers = 2;
			score.scoreText3D = Scene.Text("Score").transform;
		});
		Host.LoadLevel("MP");
		IngameMenuMP menu = Find<IngameMenuMP>();
		menu.isResultBasedOnScore = byScore;
		menu.winningPlayerID = setWinner;
		Host.Click(new Vector3(400, 300, 0));
		ScoreManager scores = Find<ScoreManager>();
		scores.SetMultiplier(2.5f);
		scores.AddScore(first * 2 / 5, 0);
		scores.AddScore(second * 2 / 5, 1);
		Host.Run(1.1f);
		TextMesh winner = menu.winningPlayerAnchor.GetComponentInChildren<TextMesh>();
		Assert.Equal(result, winner.text);
		Assert.True(winner.renderer.enabled && menu.restartButton.visible && !scores.scoreText3D.renderer.enabled);
		Assert.Equal("Winner", menu.winnerTextAnchor.GetComponentInChildren<TextMesh>().text);
		Assert.Equal(byScore ? "Scores\nPlayer 1: " + first + "\nPlayer 2: " + second : "", menu.playerScoresAnchor.GetComponentInChildren<TextMesh>().text);
		Assert.Equal(first == second ? -1 : first > second ? 0 : 1, scores.GetWinningPlayerID());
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
		foreach (int score in new[] { 30, 10, 20, 5 }) add("A", score);
		Assert.Equal(new[] { 30, 5, 20 }, read("A"));
		Assert.Equal("P5", scores.GetHighScores("A")[1].playerName);
		scores.highestTop = false;
		add("A", 7);
		Assert.Equal(new[] { 7, 5, 20 }, read("A"));
		scores.maxNumberOfScores = 12;
		for (int i = 0; i < 12; i++) add("B", i);
		Assert.Equal(Enumerable.Range(0, 10), read("B"));
		scores.ClearHighScores("B");
		Assert.Empty(read("B"));
		Host.Reset();
		Assert.Equal(new[] { 7, 5, 20 }, read("A"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void F10WritesTheNextNumberedScreenshot()
	{
		string dir = System.IO.Directory.CreateTempSubdirectory().FullName, cwd = System.IO.Directory.GetCurrentDirectory();
		System.IO.Directory.SetCurrentDirectory(dir);
		try
		{
			Levels();
			for (int run = 0; run < 2; run++)
			{
				Host.keys.Add(KeyCode.F10);
				Host.Step();
				Host.keys.Clear();
				Host.Step();
				Host.Reset();
				Host.RegisterLevel("Game", () => Scene.Shared<GameController>());
				Host.LoadLevel("Game");
			}
			Assert.Equal(new[] { "FlySwatterScreenShot_001.png", "FlySwatterScreenShot_002.png" }, System.IO.Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).OrderBy(f => f));
			Assert.Equal(2, PlayerPrefs.GetInt("ScreenShotCount"));
		}
		finally
		{
			System.IO.Directory.SetCurrentDirectory(cwd);
			System.IO.Directory.Delete(dir, true);
		}
		Assert.Empty(Host.errors);
	}
}
