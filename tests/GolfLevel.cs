/*
 * Builds the golf scenes that the tests load. Register maps each level name to a builder: the menu
 * with its buttons, GUI menu and GolfGameController, an empty MainMenu, a Proxy level that counts
 * its loads, and the tutorial and two courses in one- and two-player form. Course adds the score
 * manager and in-game menu, the club cursor, the shared parts, the floor, the hole and the hit
 * effect. It then adds the player manager, whose ball prefabs Ball builds.
 */
using UnityEngine;

/// <summary>
/// The mini-golf levels as the engine would load them: "MainMenuGolf" with the level buttons, the GUI
/// menu of course counts and the kept GolfGameController, an empty "MainMenu", "Proxy", the tutorial holes (level 0 of the course lists) and the courses
/// "Mini-golf1".."Mini-golf2" (and "Mini-golfMP1"..) with their kept GolfScoreManager. A course holds a
/// floor ("Geometry"), the "Area", the hole ("Target", a trough across both tees) 2 units right of the tee, the hit effect and the
/// GolfPlayerManager with one GolfBallRoot prefab per player.
/// </summary>
static class GolfLevel
{
	/// <summary>
	/// The player manager sits here, and GolfTests expects a lost ball to come back to exactly this
	/// point.
	/// </summary>
	public static readonly Vector3 Tee = new Vector3(0, 0.25f, 0);
	public static int proxyLoads;

	public static void Register()
	{
		Host.RegisterLevel("MainMenuGolf", Menu);
		Host.RegisterLevel("MainMenu", () => { });
		// Reset on each Register, so GolfTests counts only the Proxy loads of one run.
		proxyLoads = 0;
		Host.RegisterLevel("Proxy", () => { proxyLoads++; Scene.Make("Proxy").AddComponent<LevelProxy>(); });
		// Tutorials get a plain ScoreManager and courses get a GolfScoreManager, so no
		// GolfScoreManager is found after a restart to a tutorial.
		Host.RegisterLevel("Mini-golfTutorial", () => Course(1, false, false));
		Host.RegisterLevel("Mini-golfMPTutorial", () => Course(2, true, false));
		// Only the level names depend on i, so both courses of each kind share one layout.
		for (int i = 1; i <= 2; i++)
		{
			Host.RegisterLevel("Mini-golf" + i, () => Course(1, false, true));
			Host.RegisterLevel("Mini-golfMP" + i, () => Course(2, true, true));
		}
	}

	static void Menu()
	{
		Camera();
		AudioController audio = Scene.Make("AudioController").AddComponent<AudioController>();
		audio.audioAudioSource = audio.menuMusicAudioSource = audio.ingameMusicAudioSource = audio.tutorialMusicAudioSource = audio.gameObject.AddComponent<AudioSource>();
		GameController game = Scene.Make("GameController").AddComponent<GameController>();
		game.noIngameMenu = game.noScoreManager = true;
		game.overlay = Scene.Visual("Overlay", game.transform);
		GolfGameController golf = Scene.Make("GolfGameController").AddComponent<GolfGameController>();
		// Index 0 of both lists is the tutorial. A button with 3 courses plays the tutorial and
		// courses 1 and 2; a button with 2 plays the tutorial and course 1.
		golf.levelNames = new[] { "Mini-golfTutorial", "Mini-golf1", "Mini-golf2" };
		golf.multiplayerLevelNames = new[] { "Mini-golfMPTutorial", "Mini-golfMP1", "Mini-golfMP2" };
		// The buttons sit 3 units either side of the centre, and the tests press them at 280,300
		// and 520,300, which is 120 pixels either side of 400.
		Button("OnePlayer", new Vector3(-3, 0, 0), false, 3);
		Button("TwoPlayers", new Vector3(3, 0, 0), true, 2);
		GolfMenuBehaviour menu = Scene.Make("GolfMenu").AddComponent<GolfMenuBehaviour>();
		menu.skin = new GUISkin();
		// A single GUI button with 2 levels to play; the GUI test clicks it at 400,100 and expects
		// coursesToPlay to be 2.
		menu.buttons = new[] { new ScalableMenuRect { position = new Vector2(400, 500), size = new Vector2(100, 50) } };
		menu.displayNames = new[] { "Two courses" };
		menu.levelsToLoadOnClick = new[] { "" };
		menu.numberOfLevelsToPlay = new[] { 2 };
	}

	static void Button(string name, Vector3 position, bool multiplayer, int courses)
	{
		GolfLevelButtonBehaviour button = Scene.Button<GolfLevelButtonBehaviour>(name, null, position);
		button.visible = true;
		button.multiplayer = multiplayer;
		button.numberOfCoursesToPlay = courses;
	}

	static void Camera()
	{
		GameObject cam = Scene.Make("Main Camera", null, new Vector3(0, 10, 0));
		cam.tag = "MainCamera";
		// Looking straight down from 10 units, an orthographic half-height of 7.5 shows the full
		// 15-unit depth of the area.
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 7.5f;
	}

	static void Course(int players, bool multiplayer, bool scored)
	{
		ScoreManager score = scored ? Scene.Make("ScoreManager").AddComponent<GolfScoreManager>() : Scene.Make("ScoreManager").AddComponent<ScoreManager>();
		score.numberOfPlayers = players;
		score.scoreText3D = Scene.Text("Score", score.transform).transform;
		IngameMenu menu = multiplayer ? Scene.Menu<GolfIngameMenuMP>() : (IngameMenu)Scene.Menu<GolfIngameMenuSP>();
		menu.onRestartLevelToLoad = multiplayer ? "Mini-golfMPTutorial" : "Mini-golfTutorial";
		// Only the two-player menu is an IngameMenuMP; for the one-player menu the cast gives null
		// and the anchors are skipped.
		var mp = menu as IngameMenuMP;
		if (mp)
		{
			mp.winningPlayerAnchor = Scene.Text("Winner", menu.transform).transform;
			mp.playerScoresAnchor = Scene.Text("Scores", menu.transform).transform;
			mp.winnerTextAnchor = Scene.Text("WinnerLabel", menu.transform).transform;
			mp.scoreBackgroundTextureRed = Scene.Visual("ScoreBackgroundRed", menu.transform);
		}
		GolfClubBehaviour club = Scene.Visual("Club").gameObject.AddComponent<GolfClubBehaviour>();
		club.tag = "Cursor";
		club.directionAveragerTime = 0.2f;
		Scene.Shared<GameController>("Golf");

		GameObject area = Scene.Make("Area");
		area.tag = "Area";
		area.transform.localScale = new Vector3(20, 4, 15);
		Transform floor = Scene.Visual("Floor", null, new Vector3(0, -0.5f, 0));
		floor.gameObject.tag = "Geometry";
		floor.localScale = new Vector3(20, 1, 15);
		floor.gameObject.AddComponent<BoxCollider>();
		// With a depth of 2.5 centred at z -0.75, the hole reaches from z -2 to 0.5. This puts it
		// across both tees, at z 0 and -1.5, and 2 units to their right.
		Transform hole = Scene.Visual("Hole", null, new Vector3(2, -0.05f, -0.75f));
		hole.gameObject.tag = "Target";
		hole.localScale = new Vector3(0.6f, 0.1f, 2.5f);
		hole.gameObject.AddComponent<BoxCollider>();
		Transform effect = Scene.Visual("HitParticle", Scene.Make("HitEffect").transform);
		effect.gameObject.AddComponent<GolfBallHitParticle>();
		effect.gameObject.AddComponent<AnimatedTexture>();

		GolfPlayerManager manager = Scene.Make("PlayerManager", null, Tee).AddComponent<GolfPlayerManager>();
		manager.numberOfPlayers = players;
		manager.golfBallPrefabs = new GolfBallRoot[players];
		// Each ball is placed 1.5 units further down z, so player 1 tees at z 0 and player 2 at
		// -1.5.
		for (int i = 0; i < players; i++) manager.golfBallPrefabs[i] = Ball("GolfBall" + i, new Vector3(0, 0, -1.5f * i));
	}

	/// <summary>A ball: the controller (its marker drawn, a trigger the pointer finds) follows the rolling body beside it.</summary>
	static GolfBallRoot Ball(string name, Vector3 offset)
	{
		return Scene.Prefab<GolfBallRoot>(name, go =>
		{
			GolfBallRoot root = go.GetComponent<GolfBallRoot>();
			Transform body = Scene.Visual("Ball", go.transform, offset);
			Rigidbody rigidbody = body.gameObject.AddComponent<Rigidbody>();
			rigidbody.drag = 4;
			rigidbody.mass = 0.5f;
			body.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
			root.golfBallBehaviour = body.gameObject.AddComponent<GolfBallBehaviour>();
			root.golfBallRenderer = body.renderer;
			Transform marker = Scene.Visual("Controller", go.transform, offset);
			marker.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			root.golfBallController = marker.gameObject.AddComponent<GolfBallControllerBehaviour>();
			root.golfBallController.childTransform = body;
		});
	}
}
