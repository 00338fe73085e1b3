/*
 * Builds game levels in code for the tests, giving each test a fresh Host with its own PlayerPrefs
 * file. Make creates and places objects. Visual, Text, GuiText, Prefab and Button add the drawn,
 * text, prefab and button parts on top of Make. Shared lays out the camera and the managers every
 * game needs, adding a score manager, menu or cursor only where a level's build has not already
 * made one. OnScreen and ClickAt turn world points into screen clicks through that camera, so they
 * need Shared to have run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds levels in code as the engine would load them from scene files, with the parts every game
/// level holds: the main camera looking down on the y=0 play plane, GameController (or a
/// subclass), AudioController, ScoreManager, HighScoreManager, IngameMenu and a cursor.
/// </summary>
static class Scene
{
	/// <summary>A fresh player: no objects or levels, empty PlayerPrefs.</summary>
	public static void Reset()
	{
		// A new GUID each time gives every reset a prefs file that no earlier test has written.
		Host.playerPrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		Host.Reset();
	}

	/// <summary>
	/// The as cast yields null when no object of type T exists.
	/// </summary>
	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }

	/// <summary>
	/// Unlike an exact-type filter, this also returns instances of subclasses of T.
	/// </summary>
	public static T[] All<T>() { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		// Set as a local position after parenting, so the position is relative to the parent, or
		// to the world origin when there is none.
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>An object that is drawn (a blank placeholder).</summary>
	public static Transform Visual(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = Make(name, parent, position);
		// Each call creates its own Material, so changing one object's colour, such as the splash
		// alpha, leaves the others untouched.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return go.transform;
	}

	public static TextMesh Text(string name, Transform parent = null)
	{
		Transform t = Visual(name, parent);
		return t.gameObject.AddComponent<TextMesh>();
	}

	public static GUIText GuiText(string name, Transform parent = null)
	{
		return Make(name, parent).AddComponent<GUIText>();
	}

	public static T Prefab<T>(string name, Action<GameObject> build = null) where T : Component
	{
		GameObject go = Visual(name).gameObject;
		T component = go.AddComponent<T>();
		if (build != null) build(go);
		// The build callback runs first, so the object is marked as a prefab with all its
		// configured parts.
		Host.MarkPrefab(go);
		return component;
	}

	/// <summary>A screen button: its scale is its clickable area, with up and down visuals.</summary>
	public static T Button<T>(string name, Transform parent, Vector3 position) where T : ButtonBehaviour
	{
		GameObject go = Make(name, parent, position);
		go.transform.localScale = new Vector3(1, 1, 1);
		T button = go.AddComponent<T>();
		button.buttonUp = Visual("Up", go.transform);
		button.buttonDown = Visual("Down", go.transform);
		GuiText("Label", go.transform);
		return button;
	}

	/// <summary>Where a world point shows on the screen.</summary>
	public static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>
	/// Works only once Shared has created the main camera.
	/// </summary>
	public static void ClickAt(Vector3 world) { Host.Click(OnScreen(world)); }

	/// <summary>The parts every game level holds; returns the game controller. A ScoreManager, IngameMenu or
	/// cursor subclass built before is kept.</summary>
	public static T Shared<T>(string gameName = "Test") where T : GameController
	{
		GameObject cam = Make("Main Camera", null, new Vector3(0, 10, 0));
		cam.tag = "MainCamera";
		// Tilted 90 degrees about x, the camera at y=10 looks straight down on the y=0 plane. With
		// orthographic size 7.5, the view spans z from -7.5 to 7.5.
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 7.5f;

		GameObject audio = Make("AudioController");
		AudioController audioController = audio.AddComponent<AudioController>();
		audioController.audioAudioSource = Make("Sounds", audio.transform).AddComponent<AudioSource>();
		audioController.menuMusicAudioSource = Make("MenuMusic", audio.transform).AddComponent<AudioSource>();
		audioController.ingameMusicAudioSource = Make("IngameMusic", audio.transform).AddComponent<AudioSource>();
		audioController.tutorialMusicAudioSource = Make("TutorialMusic", audio.transform).AddComponent<AudioSource>();

		GameObject game = Make("GameController");
		T controller = game.AddComponent<T>();
		controller.gameName = gameName;
		controller.overlay = Visual("Overlay", game.transform);

		// The score manager is added only when none exists, so a level that first builds one with
		// numberOfPlayers 2 keeps its own.
		if (!UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)))
		{
			ScoreManager score = Make("ScoreManager").AddComponent<ScoreManager>();
			score.scoreText3D = Text("Score").transform;
		}
		Make("HighScoreManager").AddComponent<HighScoreManager>();
		if (!UnityEngine.Object.FindObjectOfType(typeof(IngameMenu))) Menu<IngameMenu>();
		// The cursor check lets a level supply its own cursor subclass before calling Shared.
		if (!UnityEngine.Object.FindObjectOfType(typeof(CursorBehaviour))) Visual("Cursor").gameObject.AddComponent<CursorBehaviour>();
		return controller;
	}

	/// <summary>The in-game menu with its texts, overlay, buttons, pause root and score selectors.</summary>
	public static T Menu<T>() where T : IngameMenu
	{
		GameObject go = Make("IngameMenu");
		T menu = go.AddComponent<T>();
		Transform t = go.transform;
		menu.gameOverSkin = new GUISkin();
		menu.menuButtonSkin = new GUISkin();
		menu.onMenuLevelToLoad = "MainMenu";
		menu.menuRect = new ScalableMenuRect { position = new Vector2(760, 40), size = new Vector2(60, 60) };
		menu.gameOverText = Text("GameOverText", t);
		menu.gamePausedText = GuiText("PausedText", t);
		menu.newHighscoreText = GuiText("NewHighscoreText", t);
		menu.gameStartedText = GuiText("StartedText", t);
		menu.overlayTexture = Visual("Overlay", t);
		menu.swatIconTexture = Visual("SwatIcon", t);
		menu.scoreBackgroundTexture = Visual("ScoreBackground", t);
		menu.powerUpTexture = Visual("PowerUp", t);
		menu.powerUpTextureBG = Visual("PowerUpBG", t);
		menu.powerUpTextureFG = Visual("PowerUpFG", t);
		menu.highscoreLabel = Text("HighscoreLabel", t);
		menu.highscoreScoresLabel = Text("HighscoreScores", t);
		menu.pauseRoot = Make("PauseRoot", t, new Vector3(0, 1, 0)).transform;
		menu.quitConfirmButton = Button<MenuButtonBehaviour>("QuitConfirm", menu.pauseRoot, new Vector3(-3, 0, 0));
		menu.quitDenyButton = Button<MenuButtonBehaviour>("QuitDeny", menu.pauseRoot, new Vector3(3, 0, 0));
		menu.restartButton = Button<ButtonBehaviour>("Restart", t, new Vector3(0, 1, -4));
		menu.confirmButton = Button<ButtonBehaviour>("Confirm", t, new Vector3(4, 1, -4));
		menu.scoreSelectorsTransforms = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// Places the three selectors at x = -2, 0 and 2, each with its up and down buttons one
			// unit before and behind its letter.
			Transform selector = Make("ScoreSelector" + i, t, new Vector3(-2 + 2 * i, 1, 2)).transform;
			ScoreSelector s = selector.gameObject.AddComponent<ScoreSelector>();
			s.textMesh = Text("Letter", selector);
			s.upButton = Button<ButtonBehaviour>("Up", selector, new Vector3(0, 0, 1));
			s.downButton = Button<ButtonBehaviour>("Down", selector, new Vector3(0, 0, -1));
			menu.scoreSelectorsTransforms[i] = selector;
		}
		return menu;
	}
}
