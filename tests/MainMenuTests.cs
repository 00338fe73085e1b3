/*
 * These tests cover the main menu: buttons that slide a node and save its position to PlayerPrefs
 * under keys named after the level, playing a level and coming back with the node restored,
 * buttons that act only when pressed and released on their bounds, localised labels that scale
 * with the button and the screen, and a debug menu. Levels builds the shared fixture, and each
 * test drives it with clicks, keys and Host.Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Menus;

public class MainMenuTests
{
	/// <summary>"MainMenu": a node with a button that moves it and one that plays "Game", and two more that move it; "Game" has a way back.</summary>
	static void Levels()
	{
		Reset();
		Host.RegisterLevel("MainMenu", () =>
		{
			Menu();
			Transform node = Scene.Make("Node").transform;
			node.gameObject.AddComponent<MenuMainNodeBehaviour>();
			// Next and Play are children of Node, so they move with it; Grill and Text have no
			// parent and stay put.
			MoveNodeOnClickButton next = Button<MoveNodeOnClickButton>("Next", node, new Vector3(-4, 0, 0));
			next.nodeToMove = node;
			next.distanceToMove = new Vector3(0, 0, 4);
			next.timeToMove = 0.5f;
			MenuButtonBehaviour play = Button<MenuButtonBehaviour>("Play", node, new Vector3(4, 0, 0));
			play.levelToLoad = "Game";
			play.onButtonActivateSound = new AudioClip("Click", 0.5f);
			BackAndForwardButton grill = Button<BackAndForwardButton>("Grill", null, new Vector3(-4, 0, -4));
			MoveNodeOnClickTextButtonBehaviour text = Button<MoveNodeOnClickTextButtonBehaviour>("Text", null, new Vector3(4, 0, -4));
			grill.nodeToMove = text.nodeToMove = node;
			grill.distanceToMove = new Vector3(2, 0, 0);
			text.distanceToMove = new Vector3(0, 0, 1);
			grill.timeToMove = text.timeToMove = 0.5f;
		});
		Host.RegisterLevel("Game", () => Button<BackToMainMenuButtonBehaviour>("Back", Menu().transform, new Vector3(0, 0, -5)));
		Host.LoadLevel("MainMenu");
		Host.Step();
	}

	[Fact]
	public void ButtonsMoveTheNodeLoadAGameAndTheNodeIsRestoredOnReturn()
	{
		Levels();
		ClickOn("Next");
		Host.Run(0.6f);
		Assert.Equal(new Vector3(0, 0, 4), At("Node").position);
		// Each axis of the node's position is stored under "MAIN_MENU_NODE_POS" + level name + "."
		// + axis.
		Assert.Equal(4, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSMainMenu.z"));
		ClickOn("Play");
		Assert.Equal("Click", Scene.Find<AudioController>().audioAudioSource.lastPlayed.name);
		// The click sound plays at once, but the level is still MainMenu after 0.4 s and becomes
		// Game only after a further 0.3 s.
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Run(0.3f);
		Assert.Equal("Game", Application.loadedLevelName);
		Host.Step();
		ClickOn("Back");
		Host.Run(0.4f);
		Assert.Equal(new Vector3(0, 0, 4), At("Node").position);
		// On the main menu, the first Escape slides the node back to zero and saves that position;
		// only the second Escape quits.
		Press(KeyCode.Escape);
		Host.Run(0.6f);
		Assert.Equal(Vector3.zero, At("Node").position);
		Assert.Equal(0, PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSMainMenu.z"));
		Assert.False(Host.quit);
		Press(KeyCode.Escape);
		Assert.True(Host.quit);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// The press lands on a corner of the button, at position ±0.5 on every axis, and outside
	/// pushes it a further half pixel away diagonally. Pressing exactly on the corner activates the
	/// button, half a pixel outside does not, and dragging off to the middle cancels the press even
	/// though the release is back on the button.
	/// </summary>
	[Theory]
	[InlineData(-1, 0, false, true)]
	[InlineData(1, 0, false, true)]
	[InlineData(-1, 0.5f, false, false)]
	[InlineData(1, 0.5f, false, false)]
	[InlineData(1, 0, true, false)]
	public void APressAndReleaseOnTheButtonBoundsActivatesItDraggingOffCancels(float corner, float outside, bool dragOff, bool moves)
	{
		Levels();
		Transform next = At("Next");
		AudioSource sounds = Scene.Find<AudioController>().audioAudioSource;
		next.GetComponent<ButtonBehaviour>().onButtonUpSound = new AudioClip("Up", 0.1f);
		Host.mousePosition = Scene.OnScreen(next.position + Vector3.one * (corner * 0.5f)) + new Vector3(1, 1, 0) * (corner * outside);
		Host.mouseButtons[0] = true;
		Host.Step();
		if (dragOff) Host.mousePosition = new Vector3(400, 300, 0);
		Host.Step();
		Host.mousePosition = Scene.OnScreen(next.position);
		Host.mouseButtons[0] = false;
		Host.Run(0.6f);
		Assert.Equal(moves, next.position.z > 3);
		Assert.True(next.Find("Up").renderer.enabled && !next.Find("Down").renderer.enabled);
		// With lastPlayed cleared, moving the mouse off the button afterwards plays no sound.
		sounds.lastPlayed = null;
		Host.mousePosition = Vector3.zero;
		Host.Step();
		Assert.Null(sounds.lastPlayed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BackAndForthAndTextButtonsMoveTheNodeAndSaveIt()
	{
		Levels();
		foreach (string button in new[] { "Grill", "Text", "Grill" })
		{
			ClickOn(button);
			Host.Run(0.6f);
		}
		// Grill moves the node 2 along x and back again, and Text moves it 1 along z, so the node
		// ends at (0, 0, 1).
		Assert.Equal(new Vector3(0, 0, 1), At("Node").position);
		Assert.True(Scene.Find<BackAndForwardButton>().showingGrill);
		Assert.Equal(new[] { 0f, 1f }, new[] { "x", "z" }.Select(a => PlayerPrefs.GetFloat("MAIN_MENU_NODE_POSMainMenu." + a)));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MenuButtonLabelIsLocalisedAndScalesWithTheButtonAndScreen()
	{
		Scene.Reset();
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
		// A known key is shown translated, while a missing key is logged and shown as written.
		Assert.Contains("LOC_MISSING", Log(() => Host.LoadLevel("Menu")));
		Assert.Equal("Paused", At("Paused").GetComponentInChildren<GUIText>().text);
		Transform button = At("Missing");
		GUIText label = button.GetComponentInChildren<GUIText>();
		Assert.Equal("LOC_MISSING", label.text);
		Host.mousePosition = Scene.OnScreen(button.position);
		Host.mouseButtons[0] = true;
		Host.Run(0.2f);
		Assert.Equal(new Vector3(1.1f, 1.1f, 1.1f), button.localScale);
		Vector3 expected = Scene.OnScreen(button.position + new Vector3(0, 0, 1.1f));
		// While pressed, the button scales to 1.1, and the label follows the screen point of the
		// button plus the scaled textOffset, given as a fraction of the 1600 × 900 screen.
		Assert.True((new Vector3(expected.x / 1600, expected.y / 900, 0) - label.transform.position).magnitude < 1e-5f);
		Assert.Equal(0.75f, label.transform.localScale.x, 3);
		Host.mouseButtons[0] = false;
		Host.Run(0.2f);
		Assert.Equal(Vector3.one, button.localScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void DebugMenuOpensWithFOrFourFingersAndLoadsTheMenus()
	{
		Reset();
		Host.RegisterLevel("MainMenuGolf", () => Menu().gameObject.AddComponent<DebugMenu>());
		Host.LoadLevel("MainMenuGolf");
		DebugMenu debug = Scene.Find<DebugMenu>();
		for (int i = 0; i < 4; i++) Host.touches.Add(new Touch { fingerId = i, position = new Vector2(100 * i, 100) });
		// Four touches held for three steps open the debug menu; lifting them for two steps and
		// touching again closes it.
		Host.Step(3);
		Assert.True(debug.activated);
		var fingers = Host.touches.ToList();
		Host.touches.Clear();
		Host.Step(2);
		Host.touches.AddRange(fingers);
		Host.Step();
		Assert.False(debug.activated);
		Host.touches.Clear();
		Press(KeyCode.F);
		// After F opens the debug menu, the click at (550, 250) loads MainMenu.
		Host.Click(new Vector3(550, 250, 0));
		Host.Run(0.4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}
}
