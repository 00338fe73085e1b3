using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType(typeof(T)) as T; }
	static void Key(KeyCode key) { Host.keys.Add(key); Host.Step(); Host.keys.Clear(); Host.Step(); }

	/// <summary>A menu level: the camera, AudioController and a GameController without in-game menu.</summary>
	public static GameController Menu()
	{
		GameController game = Scene.Shared<GameController>("Menu");
		foreach (string name in new[] { "IngameMenu", "ScoreManager", "HighScoreManager", "Cursor" }) Object.DestroyImmediate(GameObject.Find(name));
		game.noIngameMenu = game.noScoreManager = true;
		return game;
	}

	public static T Button<T>(string name, Transform parent, Vector3 position) where T : ButtonBehaviour
	{
		T button = Scene.Button<T>(name, parent, position);
		button.visible = true;
		button.buttonDown.renderer.enabled = false;
		return button;
	}

	/// <summary>"MainMenu" with a node holding a button that moves it and one that plays "Game"; "Game" has a way back.</summary>
	static void Levels()
	{
		Scene.Reset();
		Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>());
		Host.RegisterLevel("MainMenu", () =>
		{
			Menu();
			Transform node = Scene.Make("Node").transform;
			node.gameObject.AddComponent<MenuMainNodeBehaviour>();
			MoveNodeOnClickButton next = Button<MoveNodeOnClickButton>("Next", node, new Vector3(-4, 0, 0));
			next.nodeToMove = node;
			next.distanceToMove = new Vector3(0, 0, 4);
			next.timeToMove = 0.5f;
			MenuButtonBehaviour play = Button<MenuButtonBehaviour>("Play", node, new Vector3(4, 0, 0));
			play.levelToLoad = "Game";
			play.onButtonActivateSound = new AudioClip("Click", 0.5f);
		});
		Host.RegisterLevel("Game", () => Button<BackToMainMenuButtonBehaviour>("Back", Menu().transform, new Vector3(0, 0, -5)));
		Host.LoadLevel("MainMenu");
		Host.Step();
	}

	[Fact]
	public void ButtonsMoveTheNodeLoadAGameAndTheNodeIsRestoredOnReturn()
	{
		Levels();
		Transform node = GameObject.Find("Node").transform;
		Scene.ClickAt(GameObject.Find("Next").transform.position);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(0, 0, 4), node.position);
		Assert.Equal(4, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSMainMenu.z"));
		Scene.ClickAt(GameObject.Find("Play").transform.position);
		Assert.Equal("Click", Find<AudioController>().audioAudioSource.lastPlayed.name);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Run(0.3f);
		Assert.Equal("Game", Application.loadedLevelName);
		Host.Step();
		Scene.ClickAt(GameObject.Find("Back").transform.position);
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		node = GameObject.Find("Node").transform;
		Assert.Equal(new Vector3(0, 0, 4), node.position);
		Key(KeyCode.Escape);
		Host.Run(0.6f);
		Assert.Equal(Vector3.zero, node.position);
		Assert.Equal(0, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSMainMenu.z"));
		Assert.False(Host.quit);
		Key(KeyCode.Escape);
		Assert.True(Host.quit);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(0, false, true)]
	[InlineData(-0.5f, false, false)]
	[InlineData(0, true, false)]
	public void APressAndReleaseOnTheButtonBoundsActivatesItDraggingOffCancels(float outside, bool dragOff, bool moves)
	{
		Levels();
		Transform next = GameObject.Find("Next").transform;
		Host.mousePosition = Scene.OnScreen(next.position - new Vector3(0.5f, 0.5f, 0.5f)) + new Vector3(outside, outside, 0);
		Host.mouseButtons[0] = true;
		Host.Step();
		if (dragOff) Host.mousePosition = new Vector3(400, 300, 0);
		Host.Step();
		Host.mousePosition = Scene.OnScreen(next.position);
		Host.mouseButtons[0] = false;
		Host.Run(0.6f);
		Assert.Equal(moves, next.position.z > 3);
		Assert.True(next.Find("Up").renderer.enabled && !next.Find("Down").renderer.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BackAndForthAndTextButtonsMoveTheNodeAndSaveIt()
	{
		Scene.Reset();
		Host.RegisterLevel("Options", () =>
		{
			Menu();
			Transform node = Scene.Make("Node").transform;
			node.gameObject.AddComponent<MenuMainNodeBehaviour>();
			BackAndForwardButton grill = Button<BackAndForwardButton>("Grill", null, new Vector3(-4, 0, 0));
			MoveNodeOnClickTextButtonBehaviour text = Button<MoveNodeOnClickTextButtonBehaviour>("Text", null, new Vector3(4, 0, 0));
			grill.nodeToMove = text.nodeToMove = node;
			grill.distanceToMove = new Vector3(2, 0, 0);
			text.distanceToMove = new Vector3(0, 0, 1);
			grill.timeToMove = text.timeToMove = 0.5f;
		});
		Host.LoadLevel("Options");
		Transform n = GameObject.Find("Node").transform;
		BackAndForwardButton back = Find<BackAndForwardButton>();
		Scene.ClickAt(back.transform.position);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(2, 0, 0), n.position);
		Assert.False(back.showingGrill);
		Scene.ClickAt(GameObject.Find("Text").transform.position);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(2, 0, 1), n.position);
		Assert.Equal(1, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSOptions.z"));
		Scene.ClickAt(back.transform.position);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(0, 0, 1), n.position);
		Assert.True(back.showingGrill);
		Assert.Equal(0, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSOptions.x"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MenuButtonLabelIsLocalisedAndScalesWithTheButtonAndScreen()
	{
		Scene.Reset();
		var output = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetOut(output);
		Host.screenWidth = 1600;
		Host.screenHeight = 900;
		Host.RegisterLevel("Menu", () =>
		{
			Menu();
			Button<MenuButtonBehaviour>("Paused", null, new Vector3(-4, 0, 0)).displayName = "LOC_INGAME_MENU_PAUSED";
			MenuButtonBehaviour missing = Button<MenuButtonBehaviour>("Missing", null, new Vector3(4, 0, 0));
			missing.displayName = "LOC_MISSING";
			missing.textOffset = new Vector3(0, 0, 1);
			missing.GetComponentInChildren<GUIText>().gameObject.AddComponent<MenuButtonGUITextBehaviour>();
		});
		Host.LoadLevel("Menu");
		System.Console.SetOut(console);
		Assert.Equal("Paused", GameObject.Find("Paused").GetComponentInChildren<GUIText>().text);
		Transform button = GameObject.Find("Missing").transform;
		GUIText label = button.GetComponentInChildren<GUIText>();
		Assert.Equal("LOC_MISSING", label.text);
		Assert.Contains("LOC_MISSING", output.ToString());
		Host.mousePosition = Scene.OnScreen(button.position);
		Host.mouseButtons[0] = true;
		Host.Run(0.2f);
		Assert.Equal(new Vector3(1.1f, 1.1f, 1.1f), button.localScale);
		Vector3 expected = Scene.OnScreen(button.position + new Vector3(0, 0, 1.1f));
		Assert.True((new Vector3(expected.x / 1600, expected.y / 900, 0) - label.transform.position).magnitude < 1e-5f);
		Assert.Equal(0.75f, label.transform.localScale.x, 3);
		Host.mouseButtons[0] = false;
		Host.Run(0.2f);
		Assert.Equal(Vector3.one, button.localScale);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DebugMenuOpensWithFOrFourFingersAndLoadsTheMenus()
	{
		Scene.Reset();
		Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>());
		Host.RegisterLevel("MainMenuGolf", () => Menu().gameObject.AddComponent<DebugMenu>());
		Host.RegisterLevel("MainMenu", () => Menu());
		Host.LoadLevel("MainMenuGolf");
		DebugMenu debug = Find<DebugMenu>();
		for (int i = 0; i < 4; i++) Host.touches.Add(new Touch { fingerId = i, position = new Vector2(100 * i, 100) });
		Host.Step(3);
		Assert.True(debug.activated);
		var fingers = Host.touches.ToList();
		Host.touches.Clear();
		Host.Step(2);
		Host.touches.AddRange(fingers);
		Host.Step();
		Assert.False(debug.activated);
		Key(KeyCode.F);
		Assert.True(debug.activated);
		Host.Click(new Vector3(550, 250, 0));
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}
}
