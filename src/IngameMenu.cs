/*
 * Runs the single-player in-game overlay. It handles the pause menu, the startup fade, the
 * power-up timer and the game-over screen with its high-score list and name entry. Start caches
 * scene objects and registers the button callbacks, and Update handles Escape. OnGUI redraws the
 * game-over view every frame and decides once whether the score qualifies for the list. Coroutines
 * drive the timed fades and scrolls, and scrollOffset is the value shared between OnGUI and the
 * scroll coroutines. OnNameConfirm builds the entry from the score selectors' text and stores it
 * through HighScoreManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameMenu : MonoBehaviour {

	/// <summary>
	/// PlayerPrefs key under which the last entered player name is saved and read back.
	/// </summary>
	private const string playerNameId = "PlayerNameID";

	public GUISkin gameOverSkin;
	public GUISkin menuButtonSkin;
	public ScalableMenuRect menuRect;
	public string onMenuLevelToLoad;
	public ScalableMenuRect restartRect;
	public ScalableMenuRect highscoreRect;
	public ScalableMenuRect highscoreConfirmRect;

	public TextMesh gameOverText;
	public GUIText gamePausedText;
	public GUIText newHighscoreText;
	public GUIText gameStartedText;

	public Transform overlayTexture;
	public Transform swatIconTexture;
	public Transform scoreBackgroundTexture;

	public Transform powerUpTexture;
	public Transform powerUpTextureBG;
	public Transform powerUpTextureFG;

	public Transform[] scoreSelectorsTransforms;

	/// <summary>
	/// Mirrors the pause state set through SetPaused, so that Escape toggles, and StartupFadeOut
	/// stops fading once the game is paused.
	/// </summary>
	protected bool paused = false;
	/// <summary>
	/// Becomes true the first time the game-over check finds a qualifying score, so the entry UI is
	/// opened at most once per game over.
	/// </summary>
	protected bool highScoreSubmitted = false;
	protected bool tweetSend = false;

	public Transform pauseRoot;

	public MenuButtonBehaviour quitConfirmButton;
	public MenuButtonBehaviour quitDenyButton;
	public ButtonBehaviour restartButton;
	public ButtonBehaviour confirmButton;

	protected GameController gameController;
	protected HighScoreManager highScoreManager;

	/// <summary>
	/// Power-up progress fed to the material's _Cutoff each frame; ShowPowerUpCo ramps it from 0
	/// toward 1.
	/// </summary>
	public float timerVisiblity;

	protected ScoreSelector[] scoreSelectors;

	public float originalWidth = 800.0f;
	public float originalHeight = 600.0f;
	public bool highscoreHighestTop = true;

	public string onRestartLevelToLoad = string.Empty;

	protected bool showHighscoreEntry = false;
	/// <summary>
	/// Horizontal scroll of the game-over view, 0 showing the list and -1 showing the name entry;
	/// the show/hide coroutines animate it.
	/// </summary>
	protected Vector2 scrollOffset = Vector2.zero;
	public Vector2 scoreSelectorOffset = new Vector2(700.0f, 0.0f);
	public float scrollTime = 2.0f;
	public float scrollModifier = 1.3f;
	private string playerName = "name";
	public AudioClip menuButtonSound;
	public float menuButtonVolume = 1.0f;

	public TextMesh highscoreLabel;
	public TextMesh highscoreScoresLabel;

	protected Vector3 ScoreBackgroundOriginalPosition;
	protected Camera guiCamera;



	// Use this for initialization
	protected virtual void Start () {
		gameController = ESUtilities.GetObjectOfType<GameController>(false);
		highScoreManager = ESUtilities.GetObjectOfType<HighScoreManager>(false);
		playerName = PlayerPrefs.GetString(playerNameId, "Name");
		// make sure it's not visible
		SetPowerUpActive(false);
		// get the score selectors
		scoreSelectors = new ScoreSelector[scoreSelectorsTransforms.Length];
		// cache all score selectors
		for (int i = 0; i < scoreSelectorsTransforms.Length; ++i) {
			// Each transform is expected to carry a ScoreSelector; they are cached in the same
			// order so their text joins into the name in that order.
			scoreSelectors[i] = scoreSelectorsTransforms[i].GetComponent<ScoreSelector>();
		}
		// Widens the selector offset by the aspect ratio: at 1920x1080 a value of 700 becomes
		// about 1244.
		scoreSelectorOffset.x *= (float)Screen.width / (float)Screen.height;

		ScoreBackgroundOriginalPosition = scoreBackgroundTexture.position;

		// Uses the object tagged "GUI Camera" for world/screen conversion and falls back to the
		// main camera when none exists.
		GameObject guiCameraGameObject = GameObject.FindGameObjectWithTag("GUI Camera");
		if (guiCameraGameObject == null)
			guiCamera = Camera.main;
		else
			guiCamera = guiCameraGameObject.camera;

		gamePausedText.text = Language.Get("LOC_INGAME_MENU_PAUSED", "Menu");
		gameStartedText.text = Language.Get("LOC_INGAME_MENU_STARTED", "Menu");

		quitConfirmButton.RegisterActivateCallback(OnQuitMenuConfirm);
		quitDenyButton.RegisterActivateCallback(OnQuitMenuDeny);
		restartButton.RegisterActivateCallback(OnMenuRestart);

		// The confirm button is optional and only wired when assigned.
		if (confirmButton) {
			confirmButton.RegisterActivateCallback(OnNameConfirm);
		}

		// Keeps the pause root's world height, zeroes x and z and assigns the result as its local
		// position, then hides it until the game is paused.
		Vector3 position = pauseRoot.transform.position;
		position.x = 0.0f;
		position.z = 0.0f;
		pauseRoot.transform.localPosition = position;
		pauseRoot.gameObject.SetActiveRecursively(false);
	}


	// Update is called once per frame
	protected virtual void Update () {
		// Clamped to 0..1 before use, because the coroutine's ratio or an externally set value
		// could leave that range.
		timerVisiblity = Mathf.Clamp01(timerVisiblity);
		powerUpTexture.renderer.sharedMaterial.SetFloat("_Cutoff", timerVisiblity);
		// Escape only acts after the game has started; when paused it behaves like choosing "no"
		// in the quit menu.
		if (Input.GetKeyDown(KeyCode.Escape) && gameController.gameStarted) {
			if (!paused) {
				// After game over Escape leaves straight to the menu level instead of pausing.
				if (gameController.IsGameOver(false)) {
					gameController.LoadLevel(onMenuLevelToLoad, 0f);
				}
				else {
					SetPaused(true);
					gameController.SetPaused(true);
				}
				ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(menuButtonSound, menuButtonVolume);
			}
			else {
				OnQuitMenuDeny();
			}
		}
	}

	protected virtual void OnDisable() {
		SetPaused(false);
	}

	protected virtual void OnGUI() {
		// Nothing is drawn while a level is loading.
		if (gameController.loadingLevel)
			return;

		// Maps the 800x600 design layout onto the real screen: at 1600x1200 both axes scale by 2,
		// so GUI rects can be written in design units.
		Vector3 uiScale = new Vector3(1.0f / originalWidth, 1.0f / originalHeight, 1.0f);
		Vector3 scale = new Vector3(Screen.width, Screen.height, 1.0f);
		Vector3 finalScale = uiScale;
		finalScale.Scale(scale);
		GUI.matrix = Matrix4x4.Scale(finalScale);

		// pause button
		if (GUI.Button(menuRect.GetScreenSpaceRect(), " " , menuButtonSkin.button) && gameController.gameStarted) {
			// if the game is over
			if (gameController.IsGameOver(false)) {
				// just load the level right away
				gameController.LoadLevel(onMenuLevelToLoad, 0f);
			}
			else {
				SetPaused(true);
				gameController.SetPaused(true);
			}
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(menuButtonSound, menuButtonVolume);
		}
		// game over menu
		if (gameController && gameController.IsGameOver(false)) {
			if(!showHighscoreEntry){
				// The restart button is hidden while the player is typing a name.
				restartButton.SetVisible(true);
			} else {
				restartButton.SetVisible(false);
			}
			overlayTexture.gameObject.renderer.enabled = true;
			scoreBackgroundTexture.gameObject.renderer.enabled = true;
			highscoreLabel.gameObject.renderer.enabled = true;
			highscoreScoresLabel.gameObject.renderer.enabled = true;

			// Converts the scroll into world space: at scrollOffset.x 0 the point is mid-screen,
			// at -1 it is half a screen width left of the left edge. Only x, scaled by
			// scrollModifier, is kept, and the original y is restored so the background slides
			// horizontally only.
			Vector3 scrollOffsetForBackground = guiCamera.ScreenToWorldPoint(new Vector3((scrollOffset.x * Screen.width) + (Screen.width * 0.5f), 0.0f, 100.0f));
			scrollOffsetForBackground.Scale(new Vector3(scrollModifier, 0.0f, 0.0f));
			Vector3 newPosition = (Vector3)(Matrix4x4.Scale(finalScale) * (Vector4)(ScoreBackgroundOriginalPosition + scrollOffsetForBackground));
			newPosition.y = ScoreBackgroundOriginalPosition.y;
			scoreBackgroundTexture.position = newPosition;

			gameOverText.gameObject.renderer.enabled = true;
			gameOverText.text = Language.Get("LOC_INGAME_MENU_FINISHED", "Menu") + "\n" + Language.Get("LOC_INGAME_MENU_SCORE", "Menu") + " " + gameController.GetScore();
			
			// get the high scores
			HighScoreEntry[] highScores = highScoreManager.GetHighScores(gameController.gameName);
			// check if we have more than one score
			if (highScores.Length > 1) {
				if (highscoreHighestTop) {
					System.Array.Sort(highScores, delegate(HighScoreEntry a, HighScoreEntry b) {
						return b.score.CompareTo(a.score);
					});
				}
				else {
					System.Array.Sort(highScores, delegate(HighScoreEntry a, HighScoreEntry b) {
						return a.score.CompareTo(b.score);
					});
				}
			}

			// scroll to the score selector
			foreach (ScoreSelector selector in scoreSelectors) {
				// Component-wise scaling moves the selectors from scoreSelectorOffset at scroll 0
				// to zero at scroll -1: with x 700, 700 + (-1 × 700) = 0.
				Vector2 scrollOffsetScaled = scrollOffset;
				scrollOffsetScaled.Scale(scoreSelectorOffset);
				selector.scrollOffset = scoreSelectorOffset + scrollOffsetScaled;
			}
				
			// reveal the confirm button when the player can enter his name
			if (confirmButton) {
				if (showHighscoreEntry)
					confirmButton.SetVisible(true);
				else
					confirmButton.SetVisible(false);
			}

			// draw the high scores
			string scoreText = string.Empty;
			string scoreScoreText = string.Empty;
			// Builds two parallel text columns, such as "1) - name" and that entry's score, one
			// line per entry.
			for (int i = 0; i < highScores.Length; i++) {
				HighScoreEntry highscoreEntry = highScores[i];
				Vector2 position = highscoreRect.GetScreenSpacePosition();
				Vector2 size = highscoreRect.GetScreenSpaceSize();
				position.y += size.y * i;
				Rect rect = new Rect(position.x - (size.x * 0.5f) + (scrollOffset.x * scrollModifier * Screen.width), position.y - (size.y * 0.5f) + (scrollOffset.y * scrollModifier * Screen.height), size.x, size.y);
				scoreText += (i + 1).ToString() + ") - " + highscoreEntry.playerName + "\n";
				rect.x += size.x;
				scoreScoreText += highscoreEntry.GetScoreAsString() + "\n";
			}

			highscoreLabel.text = scoreText;
			highscoreScoresLabel.text = scoreScoreText;

			// the weakest score, the highest one when lower scores are better
			int lowestScore = 0;
			// get the weakest score
			if (highScores.Length > 0) {
				// After sorting, the last entry is the weakest, the lowest score when higher is
				// better. With an empty list it stays 0.
				lowestScore = highScores[highScores.Length-1].score;
			}

			// check whether the player has a highscore
			if (!highScoreSubmitted) {
				// Qualifies when the score beats the weakest entry in the chosen direction, or
				// when the list holds fewer than maxNumberOfScores entries, in which case any
				// score gets in.
				if ((highscoreHighestTop ? gameController.GetScore() > lowestScore : gameController.GetScore() < lowestScore) || highScores.Length < highScoreManager.maxNumberOfScores) {
					showHighscoreEntry = true;
					highScoreSubmitted = true;
					// Starts the scroll toward the name entry and reveals every letter selector.
					StartCoroutine(showScoreSelector());
					foreach (ScoreSelector selector in scoreSelectors) {
						selector.SetVisible(true);
					}
					newHighscoreText.enabled = true;
					newHighscoreText.text = Language.Get("LOC_INGAME_MENU_NEW_HIGHSCORE", "Menu");
				}
			}
		}
	}

	/// <summary>
	/// The unpause branch tests each reference before use, so it tolerates missing objects when
	/// called from OnDisable.
	/// </summary>
	public virtual void SetPaused(bool paused) {
		this.paused = paused;
		if (paused) {
			gamePausedText.enabled = true;
			overlayTexture.gameObject.renderer.enabled = true;
			pauseRoot.gameObject.SetActiveRecursively(true);
		} else {
			if (gamePausedText)
				gamePausedText.enabled = false;
			if (overlayTexture)
				overlayTexture.gameObject.renderer.enabled = false;
			if (pauseRoot)
				pauseRoot.gameObject.SetActiveRecursively(false);
		}
	}

	public virtual void SetStartup(bool startup) {
		if (startup) {
			overlayTexture.renderer.enabled = true;
			swatIconTexture.renderer.enabled = true;
			gameStartedText.enabled = true;
		} else {
			// Hiding is animated; StartupFadeOut disables the renderers when it ends.
			StartCoroutine(StartupFadeOut());
		}
	}

	public virtual void SetPowerUpActive(bool active) {
		powerUpTexture.renderer.enabled = active;
		powerUpTextureBG.renderer.enabled = active;
		powerUpTextureFG.renderer.enabled = active;
	}

	public virtual void ShowPowerUp(float timeToShow) {
		StartCoroutine(ShowPowerUpCo(timeToShow));
	}

	public virtual void OnQuitMenuConfirm() {
		gameController.LoadLevel(onMenuLevelToLoad, 0f);
	}

	public virtual void OnQuitMenuDeny() {
		SetPaused(false);
		gameController.SetPaused(false);
	}

	public virtual void OnNameConfirm() {
		// The name is rebuilt from scratch, joining each selector's text in array order.
		playerName = string.Empty;
		foreach (ScoreSelector selector in scoreSelectors) {
			playerName += selector.text;
		}
		HighScoreEntry highscoreEntry = new HighScoreEntry();
		highscoreEntry.gameName = gameController.gameName;
		highscoreEntry.playerName = playerName;
		highscoreEntry.score = gameController.GetScore();

		// Saves the name for the next session before adding the entry.
		PlayerPrefs.SetString(playerNameId, playerName);
		highScoreManager.AddHighScore(highscoreEntry);

		highScoreSubmitted = true;
		showHighscoreEntry = false;
		newHighscoreText.enabled = false;
		// Scrolls the view back from the name entry to the high-score list.
		StartCoroutine(hideScoreSelector());
	}

	public virtual void OnMenuRestart() {
		// An empty onRestartLevelToLoad reloads the current level by index.
		if (onRestartLevelToLoad == string.Empty)
			gameController.LoadLevel(Application.loadedLevel, 0f);
		else
			gameController.LoadLevel(onRestartLevelToLoad, 0f);
	}

	protected virtual IEnumerator ShowPowerUpCo(float timeToShow) {
		SetPowerUpActive(true);
		float beginTime = Time.time;
		float endTime = Time.time + timeToShow;
		float currentTime = beginTime;
		// Progress is elapsed time over duration: with timeToShow 4, one second in gives 0.25. A
		// duration of 0 or less skips the loop and hides the power-up at once.
		while ((currentTime = Time.time) < endTime) {
			timerVisiblity = (currentTime - beginTime) / timeToShow;
			yield return null;
		}
		SetPowerUpActive(false);
	}

	protected virtual IEnumerator showScoreSelector () {
		// Uses real time, which ignores Time.timeScale. It waits half a second, then eases
		// scrollOffset.x from 0 to -1 over scrollTime.
		float time = Time.realtimeSinceStartup;
		while (time + 0.5f > Time.realtimeSinceStartup) {
			yield return null;
		}
		time = Time.realtimeSinceStartup;
		while (time + scrollTime > Time.realtimeSinceStartup) {
			float deltaTime = Time.realtimeSinceStartup - time;
			scrollOffset.x = Mathf.SmoothStep(0.0f, -1.0f, deltaTime / scrollTime);
			yield return null;
		}
	}

	protected virtual IEnumerator hideScoreSelector () {
		float time = Time.realtimeSinceStartup;
		// Same easing in reverse, from -1 back to 0.
		while (time + scrollTime > Time.realtimeSinceStartup) {
			float deltaTime = Time.realtimeSinceStartup - time;
			scrollOffset.x = Mathf.SmoothStep(-1.0f, 0.0f, deltaTime / scrollTime);
			yield return null;
		}
	}

	protected virtual IEnumerator StartupFadeOut() {
		float fadeOutTime = 0.25f;
		float time = Time.realtimeSinceStartup;
		gameStartedText.enabled = false;
		Color overlayStartingColor = overlayTexture.renderer.material.color;
		Color swatIconStartingColor = swatIconTexture.renderer.material.color;
		Color textStartingColor = gameOverText.gameObject.renderer.material.color;
		// Over 0.25 s the overlay and icon colors fade toward black/transparent while the
		// game-over text color rises from zero; at 0.1 s the factor is 0.4. Pausing stops the fade
		// early.
		while (time + fadeOutTime > Time.realtimeSinceStartup && !paused) {
			float deltaTime = Time.realtimeSinceStartup - time;
			float factor = deltaTime / fadeOutTime;
			overlayTexture.renderer.material.color = overlayStartingColor * (1.0f - factor);
			swatIconTexture.renderer.material.color = swatIconStartingColor * (1.0f - factor);
			gameOverText.gameObject.renderer.material.color = textStartingColor *(factor);
			yield return null;
		}
		// When paused, the overlay stays enabled because the pause menu also shows it.
		if (!paused) {
			overlayTexture.renderer.enabled = false;
		}
		swatIconTexture.renderer.enabled = false;
		// Restores the starting colors so later uses of these materials start from full color.
		overlayTexture.renderer.material.color = overlayStartingColor;
		swatIconTexture.renderer.material.color = swatIconStartingColor;
		gameOverText.gameObject.renderer.material.color = textStartingColor;
	}
}
