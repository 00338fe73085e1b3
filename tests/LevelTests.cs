/*
 * These tests cover behaviour across levels: the options volume sliders and buttons, a single
 * AudioController that fades music as levels change, loading through the "Proxy" level after a
 * fade with kept objects surviving, credits scrolling with a splash that fades in and out, and the
 * Twitter PIN flow. Each test registers levels with Host, loads one, and advances time with Step
 * or Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Menus;

public class LevelTests
{
	[Fact]
	public void VolumeButtonsStepAndMoveTheSlidersAndTheVolumesAreKept()
	{
		Reset();
		Host.RegisterLevel("OptionsMenu", () =>
		{
			Menu();
			OptionsMenuBehaviour options = Scene.Make("Options").AddComponent<OptionsMenuBehaviour>();
			foreach (string part in new[] { "sound", "music" })
			{
				// The sound row sits at z 2 and the music row at z −2, so their buttons and
				// sliders don't overlap.
				float z = part == "sound" ? 2 : -2;
				// Fields are set by reflection under the names part + field, for example
				// "soundMin"; GetField returns null for a name that doesn't exist, and SetValue
				// then throws.
				System.Action<string, object> set = (field, value) => typeof(OptionsMenuBehaviour).GetField(part + field).SetValue(options, value);
				set("Min", Scene.Make(part + "Min", null, new Vector3(-4, 0, z)).transform);
				set("Max", Scene.Make(part + "Max", null, new Vector3(4, 0, z)).transform);
				set("Node", Scene.Make(part).transform);
				set("IncreaseButton", Button<ButtonBehaviour>(part + "Up", null, new Vector3(6, 0, z)));
				set("DecreaseButton", Button<ButtonBehaviour>(part + "Down", null, new Vector3(-6, 0, z)));
			}
			options.onMenuButtonSound = new AudioClip("Click", 0.1f);
			options.onMenuButtonVolume = 0.5f;
		});
		Host.LoadLevel("OptionsMenu");
		Host.Step();
		// Both slider nodes start halfway between −4 and 4.
		Assert.Equal(new Vector3(0, 0, 2), At("sound").position);
		foreach (string button in new[] { "musicDown", "musicUp", "musicUp", "musicUp", "soundDown" }) ClickOn(button);
		Host.Step();
		AudioController audio = Scene.Find<AudioController>();
		// Each button changes the volume by 0.25. Sound goes from 0.5 to 0.25, and music goes to
		// 0.25 and then to 1.0. The last click plays at 0.5 · 0.25 = 0.125.
		Assert.Equal(new[] { 0.25f, 1, 0.125f }, new[] { audio.audioVolume, audio.musicVolume, audio.audioAudioSource.lastOneShotVolume });
		// Slider x = −4 + 8·volume, so sound at 0.25 sits at −2 and music at 1 sits at 4.
		Assert.Equal(new Vector3(-2, 0, 2), At("sound").position);
		Assert.Equal(new Vector3(4, 0, -2), At("music").position);
		Scene.Find<GameController>().LoadLevel("MainMenu");
		Host.Run(0.4f);
		// After Host.Reset, a freshly built level still reads 0.25 and 1, so the volumes outlive
		// the run.
		Host.Reset();
		Host.RegisterLevel("OptionsMenu", () => Menu());
		Host.LoadLevel("OptionsMenu");
		Assert.Equal(new[] { 0.25f, 1 }, new[] { Scene.Find<AudioController>().audioVolume, Scene.Find<AudioController>().musicVolume });
		FlySwatterAudioListener listener = Scene.Make("Listener").AddComponent<FlySwatterAudioListener>();
		listener.volume = 1.5f;
		Host.Step();
		// While audioEnabled is false the listener volume is 0; once it is enabled, the requested
		// 1.5 comes out as 1.
		Assert.Equal(0, AudioListener.volume);
		listener.audioEnabled = true;
		Host.Step();
		Assert.Equal(1, AudioListener.volume);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OneAudioControllerFadesMusicByLevelAndPlaysTheVictoryMusic()
	{
		Reset();
		Host.RegisterLevel("Tutorial", () => Menu());
		Host.RegisterLevel("Game", () =>
		{
			Scene.Shared<GameController>("Game");
			Scene.Make("Timer").AddComponent<TimeRemaining>().totalTime = 0.5f;
		});
		Host.LoadLevel("MainMenu");
		AudioController audio = Scene.Find<AudioController>();
		AudioSource playing = audio.menuMusicAudioSource;
		Host.Run(0.2f);
		// The menu music fades in: partway at 0.2 s and at 0.5 by 0.4 s.
		Assert.InRange(playing.volume, 0.2f, 0.35f);
		Host.Run(0.2f);
		Assert.Equal(0.5f, playing.volume, 3);
		foreach (string level in new[] { "Tutorial", "Game" })
		{
			Scene.Find<GameController>().LoadLevel(level);
			Host.Run(0.3f);
			// Partway through the change the host is in "Proxy" and the old track still plays;
			// after it, the old track has stopped and the new one plays at musicVolume.
			Assert.True(Application.loadedLevelName == "Proxy" && playing.isPlaying);
			Host.Run(0.4f);
			Assert.Same(audio, Object.FindObjectsOfType(typeof(AudioController)).Single());
			Assert.False(playing.isPlaying);
			playing = level == "Game" ? audio.ingameMusicAudioSource : audio.tutorialMusicAudioSource;
			Assert.True(playing.isPlaying);
			Assert.Equal(audio.musicVolume, playing.volume);
		}
		Host.Click(new Vector3(400, 300, 0));
		Host.Run(1);
		// The game's 0.5 s timer runs out, and at game over tutorialMusicAudioSource plays while
		// the in-game track stops.
		Assert.True(Scene.Find<GameController>().IsGameOver() && audio.tutorialMusicAudioSource.isPlaying && !playing.isPlaying);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LevelsLoadThroughTheProxyAfterTheFadeAndKeptObjectsSurvive()
	{
		Reset();
		bool proxied = false;
		Host.RegisterLevel("Proxy", () => { proxied = true; Scene.Make("Proxy").AddComponent<LevelProxy>(); });
		Host.RegisterLevel("Start", () =>
		{
			Menu();
			MenuBehaviour menu = Scene.Make("Menu").AddComponent<MenuBehaviour>();
			menu.skin = new GUISkin();
			// The rect at y 100 is clicked at screen y 500, since GUI rects count y from the top
			// and Host clicks count from the bottom, across a 600-high screen.
			menu.buttons = new[] { new ScalableMenuRect { position = new Vector2(400, 100) } };
			menu.levelsToLoadOnClick = menu.displayNames = new[] { "MainMenu" };
			GameObject kept = Scene.Make("Kept"), gone = Scene.Make("Gone");
			kept.AddComponent<DontDestroyOnLoad>();
			Scene.Make("StaysWithKept").AddComponent<DontDestroyBehaviourOnLoad>().dependancies = new[] { kept };
			Scene.Make("GoesWithGone").AddComponent<DontDestroyBehaviourOnLoad>().dependancies = new[] { gone };
		});
		Host.LoadLevel("Start");
		Host.Click(new Vector3(420, 500, 0));
		Host.Step(6);
		Renderer overlay = Scene.Find<GameController>().overlay.renderer;
		// Six steps into the fade, the overlay is on with render queue 5001 and a partial alpha
		// while loadingLevel is set.
		Assert.True(overlay.enabled && Scene.Find<GameController>().loadingLevel && overlay.material.renderQueue == 5001);
		Assert.InRange(overlay.material.color.a, 0.3f, 0.6f);
		Host.Run(0.3f);
		// StaysWithKept survives because its dependency Kept survived, and GoesWithGone is dropped
		// with Gone.
		Assert.True(proxied && Application.loadedLevelName == "MainMenu" && GameObject.Find("Kept") && GameObject.Find("StaysWithKept"));
		Assert.Null(GameObject.Find("GoesWithGone"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CreditsScrollAndAKeyLoadsTheMenuAndTheSplashFadesInAndOut()
	{
		Reset();
		Host.RegisterLevel("Credits", () =>
		{
			Menu();
			Scene.Text("Credits").gameObject.AddComponent<CreditsBehaviour>();
			SplashScreenBehaviour splash = Scene.Visual("Splash").gameObject.AddComponent<SplashScreenBehaviour>();
			splash.transform.localScale = new Vector3(2, 2, 2);
			// Fade-in, stay and fade-out each take 0.2 s. At 0.1 s the splash is about half grown
			// toward scale 2 and half opaque; at 0.3 s it is full; at 0.5 s it is fading; by 0.7 s
			// it is transparent.
			splash.timeSplashScreenFadeIn = splash.timeSplashScreenStay = splash.timeSplashScreenFadeOut = 0.2f;
		});
		Host.LoadLevel("Credits");
		Host.Step();
		Assert.StartsWith("Credits\n\nMini games:", At("Credits").GetComponent<TextMesh>().text);
		Transform splash = At("Splash");
		splash.GetComponent<SplashScreenBehaviour>().ShowSplashScreen();
		System.Func<float> alpha = () => splash.renderer.material.color.a;
		Host.Run(0.1f);
		Assert.True(splash.localScale.x > 0.5f && splash.localScale.x < 1.5f && alpha() > 0.25f && alpha() < 0.75f);
		Host.Run(0.2f);
		Assert.True(splash.localScale == new Vector3(2, 2, 2) && alpha() == 1);
		Host.Run(0.2f);
		Assert.InRange(alpha(), 0.01f, 0.99f);
		Host.Run(0.2f);
		Assert.Equal(0, alpha());
		Assert.InRange(At("Credits").position.y, 0.7f, 0.8f);
		// Holding any key, here Space, leads back to MainMenu through the fade.
		Host.keys.Add(KeyCode.Space);
		Host.Run(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TwitterButtonsRegisterWithAPinPostAndReturnToOptions()
	{
		Reset();
		Host.RegisterLevel("OptionsMenu", () => { });
		Host.RegisterLevel("Twitter", () =>
		{
			Scene.Make("Twitter").AddComponent<TwitterController>();
			TwitterMenuBehaviour menu = Scene.Make("Menu").AddComponent<TwitterMenuBehaviour>();
			menu.skin = new GUISkin();
			string[] rects = { "register", "testTweet", "pinTextField", "pinConfirm", "ok" };
			// Rect i is placed at y 100 + 100i, so click(i) at screen y 500 − 100i lands on it.
			for (int i = 0; i < rects.Length; i++)
				typeof(TwitterMenuBehaviour).GetField(rects[i]).SetValue(menu, new ScalableMenuRect { position = new Vector2(400, 100 + 100 * i) });
		});
		Host.LoadLevel("Twitter");
		TwitterController twitter = Scene.Find<TwitterController>();
		System.Action<int> click = i => Host.Click(new Vector3(400, 500 - 100 * i, 0));
		click(0);
		Assert.StartsWith("https://api.twitter.com/oauth/authorize?oauth_token=", Host.openedUrls.Single());
		// Confirming before a PIN has been typed is refused.
		Assert.Contains("PIN refused", Log(() => click(3)));
		Assert.False(twitter.IsPinVerified());
		click(2);
		Host.typed = "1234";
		// After the text field has focus, a step lets the GUI pick up the typed PIN before it is
		// confirmed.
		Host.Step();
		click(3);
		Assert.True(twitter.IsPinVerified() && twitter.IsTwitterAvailable() && PlayerPrefs.GetString("TwitterUserToken") != "");
		Assert.Contains("tweet posted", Log(() => { Host.Step(); click(1); }));
		click(4);
		Assert.Equal("OptionsMenu", Application.loadedLevelName);
		Assert.Empty(Host.errors);
	}
}
