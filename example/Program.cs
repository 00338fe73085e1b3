using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: registers the fly-swatting level (built in code as the engine would load it),
/// steps frames, clicks on the flies it sees and prints the score and the game over.
/// </summary>
static class Program
{
	static void Main()
	{
		Scene.Reset();
		Host.RegisterLevel(FlyLevel.Name, FlyLevel.Build);
		Host.LoadLevel(FlyLevel.Name);
		Host.Click(new Vector3(400, 300, 0));
		GameController game = Scene.Find<GameController>();
		while (!game.IsGameOver())
		{
			Host.Run(1);
			FlyBehaviour fly = Scene.All<FlyBehaviour>().FirstOrDefault(f => f.IsActive() && new Rect(50, 50, 650, 450).Contains(Scene.OnScreen(f.transform.position)));
			if (fly != null) Scene.ClickAt(fly.transform.position);
		}
		Host.Step(2);
		Console.WriteLine(Scene.Find<IngameMenu>().gameOverText.text);
	}
}
