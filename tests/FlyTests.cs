using System.Linq;
using UnityEngine;
using Xunit;

public class FlyTests
{
	static FlyBehaviour[] Flies() { return Object.FindObjectsOfType(typeof(FlyBehaviour)).Cast<FlyBehaviour>().Where(f => f.IsActive() && f.GetType() == typeof(FlyBehaviour)).ToArray(); }

	[Fact]
	public void ClickingAFlyScoresItAndTheTimeEndsTheGame()
	{
		Scene.Reset();
		Host.RegisterLevel(FlyLevel.Name, FlyLevel.Build);
		Host.LoadLevel(FlyLevel.Name);
		Host.Click(new Vector3(400, 300, 0));
		GameController game = Object.FindObjectOfType(typeof(GameController)) as GameController;
		Assert.True(game.gameStarted);
		Host.Run(3);
		FlyBehaviour fly = Flies().First();
		Scene.ClickAt(fly.transform.position);
		ScoreManager score = Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		Assert.Equal(fly.scoreValue, score.GetScore());
		Assert.False(fly.gameObject.active);
		Assert.NotNull(Object.FindObjectOfType(typeof(FloatingNumbersBehaviour)));
		Host.Run(60);
		Assert.True(game.IsGameOver());
		Host.Step(2);
		IngameMenu menu = Object.FindObjectOfType(typeof(IngameMenu)) as IngameMenu;
		Assert.Contains(fly.scoreValue.ToString(), menu.gameOverText.text);
		Assert.Empty(Host.errors);
	}
}
