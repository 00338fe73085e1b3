/*
 * Two-player variant of the in-game menu that keeps the base startup, pause and Escape handling.
 * It replaces OnGUI so that after game over it hides the score and timer text, names a winner or a
 * draw, and shows both players' scores. The winner comes from ScoreManager when
 * isResultBasedOnScore is set, otherwise from winningPlayerID. No high-score entry is offered.
 */
using UnityEngine;

public class IngameMenuMP : IngameMenu {
	protected ScoreManager scoreManager;
	/// <summary>
	/// Winner used when isResultBasedOnScore is false: 0 for player one, 1 for player two, -1 for a
	/// draw.
	/// </summary>
	public int winningPlayerID;

	public Transform winningPlayerAnchor;
	public Transform playerScoresAnchor;
	public Transform winnerTextAnchor;

	public bool isResultBasedOnScore = true;

	public Transform scoreBackgroundTextureRed;

	protected TextMesh winningPlayerText;
	protected TextMesh playerScoresText;
	protected TextMesh winnerText;

	// Use this for initialization
	protected override void Start () {
		// Base setup must run first, because the base Start fills gameController, guiCamera and
		// the background position used in OnGUI.
		base.Start();
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>(false);

		// Each anchor must have a TextMesh in its children; these labels are shown only after game
		// over.
		winningPlayerText = winningPlayerAnchor.GetComponentInChildren<TextMesh>();
		playerScoresText = playerScoresAnchor.GetComponentInChildren<TextMesh>();
		winnerText = winnerTextAnchor.GetComponentInChildren<TextMesh>();

		winnerText.text = Language.Get("LOC_INGAME_MENU_WINNER", "Menu");
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	protected override void OnGUI() {
		if (gameController.loadingLevel)
			return;
		
		Vector3 uiScale = new Vector3(1.0f / originalWidth, 1.0f / originalHeight, 1.0f);
		Vector3 scale = new Vector3(Screen.width, Screen.height, 1.0f);
		Vector3 finalScale = uiScale;
		finalScale.Scale(scale);
		GUI.matrix = Matrix4x4.Scale(finalScale);
		
		// pause button
		if (GUI.Button(menuRect.GetScreenSpaceRect(), string.Empty, menuButtonSkin.button)) {
			// if the game is over
			if (gameController.IsGameOver(false)) {
				// just load the level right away
				gameController.LoadLevel(onMenuLevelToLoad, 0f);
			}
			else {
				SetPaused(true);
				gameController.SetPaused(true);
			}
		}
		// game over menu
		if (gameController && gameController.IsGameOver(false)) {
			scoreManager.SetTextEnabled(false);
			// The timer is optional, so it is only hidden if one exists.
			TimeRemaining remainingTime = ESUtilities.GetObjectOfType<TimeRemaining>(true);
			if (remainingTime) {
				remainingTime.SetTextEnabled(false);
			}
			overlayTexture.gameObject.renderer.enabled = true;
			winningPlayerText.renderer.enabled = true;
			winnerText.renderer.enabled = true;

			// Same horizontal background slide as the base menu.
			Vector3 scrollOffsetForBackground = guiCamera.ScreenToWorldPoint(new Vector3((scrollOffset.x * Screen.width) + (Screen.width * 0.5f), 0.0f, 100.0f));
			scrollOffsetForBackground.Scale(new Vector3(scrollModifier, 0.0f, 0.0f));
			Vector3 newPosition = (Vector3)(Matrix4x4.Scale(finalScale) * (Vector4)(ScoreBackgroundOriginalPosition + scrollOffsetForBackground));
			newPosition.y = ScoreBackgroundOriginalPosition.y;
			scoreBackgroundTexture.position = newPosition;

			// This local hides the field of the same name, so the field is read through this.
			// below.
			int winningPlayerID = -1;
			if (isResultBasedOnScore) {
				winningPlayerID = scoreManager.GetWinningPlayerID();
				playerScoresText.renderer.enabled = true;
			}
			else {
				winningPlayerID = this.winningPlayerID;
			}
			// 0 shows player one's text with the red background, 1 shows player two's with the
			// standard one, and -1 is a draw. Any other value leaves the label unchanged.
			switch (winningPlayerID) {
			case -1:
				winningPlayerText.text = Language.Get("LOC_INGAME_MENU_DRAW", "Menu");
				break;
			case 0:
				winningPlayerText.text = Language.Get("LOC_INGAME_MENU_PLAYER1_WINS", "Menu");
				scoreBackgroundTextureRed.gameObject.renderer.enabled = true;
				break;
			case 1:
				winningPlayerText.text = Language.Get("LOC_INGAME_MENU_PLAYER2_WINS", "Menu");
				scoreBackgroundTexture.gameObject.renderer.enabled = true;
				break;
			}

			// The score breakdown is shown only for score-based results, with one line per player.
			if (isResultBasedOnScore) {
				playerScoresText.text = Language.Get("LOC_INGAME_MENU_SCORE_MP", "Menu") + "\n" +
					Language.Get("LOC_INGAME_MENU_SCORE_PLAYER1", "Menu") + " " + scoreManager.GetScore(0) + "\n" +
					Language.Get("LOC_INGAME_MENU_SCORE_PLAYER2", "Menu") + " " + scoreManager.GetScore(1);
			}
			restartButton.SetVisible(true);
		}
	}
}
