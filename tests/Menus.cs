using System;
using UnityEngine;

/// <summary>Helpers for the menu tests: finds, key presses, the "Proxy" and "MainMenu" levels, menu buttons.</summary>
static class Menus
{
	public static Transform At(string name) { return GameObject.Find(name).transform; }
	public static void ClickOn(string name) { Scene.ClickAt(At(name).position); }
	public static void Press(KeyCode key) { Host.keys.Add(key); Host.Step(); Host.keys.Clear(); Host.Step(); }

	/// <summary>A fresh player with the "Proxy" level and a "MainMenu".</summary>
	public static void Reset()
	{
		Scene.Reset();
		Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>());
		Host.RegisterLevel("MainMenu", () => Menu());
	}

	/// <summary>The parts of a menu level: the camera, AudioController and a GameController without in-game menu.</summary>
	public static GameController Menu()
	{
		GameController game = Scene.Shared<GameController>("Menu");
		foreach (string name in new[] { "IngameMenu", "ScoreManager", "HighScoreManager", "Cursor" }) UnityEngine.Object.DestroyImmediate(GameObject.Find(name));
		game.noIngameMenu = game.noScoreManager = true;
		return game;
	}

	/// <summary>A shown button, as menus place them.</summary>
	public static T Button<T>(string name, Transform parent, Vector3 position) where T : ButtonBehaviour
	{
		T button = Scene.Button<T>(name, parent, position);
		button.visible = true;
		return button;
	}

	/// <summary>What the action prints.</summary>
	public static string Log(Action action)
	{
		var output = new System.IO.StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
