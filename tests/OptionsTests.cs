using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType(typeof(T)) as T; }
	static void Proxy() { Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>()); }
	static Transform Slider(string name, float z)
	{
		Scene.Make(name + "Min", null, new Vector3(-4, 0, z));
		Scene.Make(name + "Max", null, new Vector3(4, 0, z));
		return Scene.Make(name).transform;
	}

	[Fact]
	public void VolumeButtonsStepAndMoveTheSlidersAndTheVolumesAreKept()
	{
		Scene.Reset();
		Proxy();
		Host.RegisterLevel("MainMenu", () => MainMenuTests.Menu());
		Host.RegisterLevel("OptionsMenu", () =>
		{
			MainMenuTests.Menu();
			OptionsMenuBehaviour options = Scene.Make("Options").AddComponent<OptionsMenuBehaviour>();
			options.soundNode = Slider("Sound", 2);
			options.soundMin = GameObject.Find("SoundMin").transform;
			options.soundMax = GameObject.Find("SoundMax").transform;
			options.musicNode = Slider("Music", -2);
			options.musicMin = GameObject.Find("MusicMin").transform;
			options.musicMax = GameObject.Find("MusicMax").transform;
			options.soundIncreaseButton = MainMenuTests.Button<ButtonBehaviour>("SoundUp", null, new Vector3(6, 0, 2));
			options.soundDecreaseButton = MainMenuTests.Button<ButtonBehaviour>("SoundDown", null, new Vector3(-6, 0, 2));
			options.musicIncreaseButton = MainMenuTests.Button<ButtonBehaviour>("MusicUp", null, new Vector3(6, 0, -2));
			options.musicDecreaseButton = MainMenuTests.Button<ButtonBehaviour>("MusicDown", null, new Vector3(-6, 0, -2));
			options.onMenuButtonSound = new AudioClip("Click", 0.1f);
			options.onMenuButtonVolume = 1;
		});
		Host.LoadLevel("OptionsMenu");
		Host.Step();
		Assert.Equal(0, GameObject.Find("Sound").transform.position.x);
		Scene.ClickAt(new Vector3(6, 0, 2));
		foreach (int i in new[] { 1, 2, 3 }) Scene.ClickAt(new Vector3(-6, 0, -2));
		Host.Step();
		AudioController audio = Find<AudioController>();
		Assert.Equal(0.75f, audio.audioVolume);
		Assert.Equal(0.75f, audio.audioAudioSource.lastOneShotVolume);
		Assert.Equal(0, audio.musicVolume);
		Assert.Equal(new Vector3(2, 0, 2), GameObject.Find("Sound").transform.position);
		Assert.Equal(new Vector3(-4, 0, -2), GameObject.Find("Music").transform.position);
		Find<GameController>().LoadLevel("MainMenu");
		Host.Run(0.4f);
		Host.Reset();
		Host.RegisterLevel("OptionsMenu", () => MainMenuTests.Menu());
		Host.LoadLevel("OptionsMenu");
		Assert.Equal(0.75f, Find<AudioController>().audioVolume);
		Assert.Equal(0, Find<AudioController>().musicVolume);
		FlySwatterAudioListener listener = Scene.Make("Listener").AddComponent<FlySwatterAudioListener>();
		listener.volume = 1.5f;
		Host.Step();
		Assert.Equal(0, AudioListener.volume);
		listener.audioEnabled = true;
		Host.Step();
		Assert.Equal(1, AudioListener.volume);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OneAudioControllerFadesMusicByLevelAndPlaysTheVictoryMusic()
	{
		Scene.Reset();
		Proxy();
		Host.RegisterLevel("MainMenu", () => MainMenuTests.Menu());
		Host.RegisterLevel("Tutorial", () => MainMenuTests.Menu());
		Host.RegisterLevel("Game", () =>
		{
			Scene.Shared<GameController>("Game");
			Scene.Make("Timer").AddComponent<TimeRemaining>().totalTime = 0.5f;
		});
		Host.LoadLevel("MainMenu");
		AudioController audio = Find<AudioController>();
		Host.Run(0.2f);
		Assert.InRange(audio.menuMusicAudioSource.volume, 0.2f, 0.35f);
		Host.Run(0.2f);
		Assert.True(audio.menuMusicAudioSource.isPlaying);
		Assert.Equal(0.5f, audio.menuMusicAudioSource.volume, 3);
		AudioSource playing = audio.menuMusicAudioSource;
		foreach (string level in new[] { "Tutorial", "Game" })
		{
			Find<GameController>().LoadLevel(level);
			Host.Run(0.3f);
			Assert.True(Application.loadedLevelName == "Proxy" && playing.isPlaying);
			Host.Run(0.4f);
			Assert.Same(audio, Object.FindObjectsOfType(typeof(AudioController)).Single());
			Assert.False(playing.isPlaying);
			playing = level == "Game" ? audio.ingameMusicAudioSource : audio.tutorialMusicAudioSource;
			Assert.True(playing.isPlaying);
		}
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(1);
		Assert.True(Find<GameController>().IsGameOver() && audio.tutorialMusicAudioSource.isPlaying && !playing.isPlaying);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LevelsLoadThroughTheProxyAfterTheFadeAndKeptObjectsSurvive()
	{
		Scene.Reset();
		bool proxied = false;
		Host.RegisterLevel("Proxy", () => { proxied = true; Scene.Make("Proxy").AddComponent<LevelProxy>(); });
		Host.RegisterLevel("Next", () => MainMenuTests.Menu());
		Host.RegisterLevel("Start", () =>
		{
			MainMenuTests.Menu();
			MenuBehaviour menu = Scene.Make("Menu").AddComponent<MenuBehaviour>();
			menu.skin = new GUISkin();
			menu.buttons = new[] { new ScalableMenuRect { position = new Vector2(400, 100) } };
			menu.levelsToLoadOnClick = new[] { "Next" };
			menu.displayNames = new[] { "Next" };
			GameObject kept = Scene.Make("Kept"), gone = Scene.Make("Gone");
			kept.AddComponent<DontDestroyOnLoad>();
			Scene.Make("StaysWithKept").AddComponent<DontDestroyBehaviourOnLoad>().dependancies = new[] { kept };
			Scene.Make("GoesWithGone").AddComponent<DontDestroyBehaviourOnLoad>().dependancies = new[] { gone };
		});
		Host.LoadLevel("Start");
		Host.Click(new Vector3(420, 500, 0));
		Host.Step(6);
		Transform overlay = Find<GameController>().overlay;
		Assert.True(overlay.renderer.enabled && Find<GameController>().loadingLevel);
		Assert.InRange(overlay.renderer.material.color.a, 0.3f, 0.6f);
		Assert.Equal(5001, overlay.renderer.material.renderQueue);
		Host.Run(0.3f);
		Assert.True(proxied);
		Assert.Equal("Next", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Kept"));
		Assert.NotNull(GameObject.Find("StaysWithKept"));
		Assert.Null(GameObject.Find("GoesWithGone"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CreditsScrollAndAKeyLoadsTheMenuOnceAndTheSplashFadesInAndOut()
	{
		Scene.Reset();
		int menus = 0;
		Host.RegisterLevel("Proxy", () => Scene.Make("Proxy").AddComponent<LevelProxy>());
		Host.RegisterLevel("MainMenu", () => { menus++; MainMenuTests.Menu(); });
		Host.RegisterLevel("Credits", () =>
		{
			MainMenuTests.Menu();
			Scene.Text("Credits").gameObject.AddComponent<CreditsBehaviour>();
			SplashScreenBehaviour splash = Scene.Visual("Splash").gameObject.AddComponent<SplashScreenBehaviour>();
			splash.transform.localScale = new Vector3(2, 2, 2);
			splash.timeSplashScreenFadeIn = splash.timeSplashScreenStay = splash.timeSplashScreenFadeOut = 0.2f;
		});
		Host.LoadLevel("Credits");
		Host.Step();
		Transform credits = GameObject.Find("Credits").transform, splash = GameObject.Find("Splash").transform;
		Assert.StartsWith("Credits\n\nMini games:", credits.GetComponent<TextMesh>().text);
		splash.GetComponent<SplashScreenBehaviour>().ShowSplashScreen();
		Host.Run(0.1f);
		Assert.InRange(splash.localScale.x, 0.5f, 1.5f);
		Assert.InRange(splash.renderer.material.color.a, 0.25f, 0.75f);
		Host.Run(0.2f);
		Assert.Equal(new Vector3(2, 2, 2), splash.localScale);
		Assert.Equal(1, splash.renderer.material.color.a);
		Host.Run(0.2f);
		Assert.InRange(splash.renderer.material.color.a, 0.01f, 0.99f);
		Host.Run(0.2f);
		Assert.Equal(0, splash.renderer.material.color.a);
		Assert.InRange(credits.position.y, 0.7f, 0.8f);
		Host.keys.Add(KeyCode.Space);
		Host.Run(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1, menus);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwitterButtonsRegisterWithAPinPostAndReturnToOptions()
	{
		Scene.Reset();
		Host.RegisterLevel("OptionsMenu", () => { });
		Host.RegisterLevel("Twitter", () =>
		{
			Scene.Make("Twitter").AddComponent<TwitterController>();
			TwitterMenuBehaviour menu = Scene.Make("Menu").AddComponent<TwitterMenuBehaviour>();
			menu.skin = new GUISkin();
			string[] names = { "register", "testTweet", "pinTextField", "pinConfirm", "ok" };
			for (int i = 0; i < names.Length; i++)
				typeof(TwitterMenuBehaviour).GetField(names[i]).SetValue(menu, new ScalableMenuRect { position = new Vector2(400, 100 + 100 * i) });
		});
		Host.LoadLevel("Twitter");
		TwitterController twitter = Find<TwitterController>();
		var output = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetOut(output);
		System.Func<int, Vector3> at = i => new Vector3(400, 500 - 100 * i, 0);
		Host.Click(at(0));
		Assert.StartsWith("https://api.twitter.com/oauth/authorize?oauth_token=", Host.openedUrls.Single());
		Host.Click(at(3));
		Assert.False(twitter.IsPinVerified());
		Assert.Contains("PIN refused", output.ToString());
		Host.Click(at(2));
		Host.typed = "1234";
		Host.Step();
		Host.Click(at(3));
		Assert.True(twitter.IsPinVerified() && twitter.IsTwitterAvailable());
		Assert.NotEmpty(PlayerPrefs.GetString("TwitterUserToken"));
		Host.Step();
		Host.Click(at(1));
		System.Console.SetOut(console);
		Assert.Contains("tweet posted", output.ToString());
		Host.Click(at(4));
		Assert.Equal("OptionsMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}
}
