using UnityEngine;

/// <summary>
/// Stores each game's list in PlayerPrefs under keys built from the game name, a slot index and a
/// suffix, so with game "G" slot 3's score lives under "G3_score" and the count under
/// "G_numScores". Slots are kept in insertion order, not sorted.
/// </summary>
public class HighScoreManager : MonoBehaviour {
	private const string numberOfScoresID = "_numScores";
	private const string gameID = "_game";
	private const string playerID = "_player";
	private const string scoreID = "_score";
	public bool highestTop = true;
	public int maxNumberOfScores = 10;

	void Start() {

	}

	void Update () {

	}

	/// <summary>
	/// Returns at most ten entries in slot order; a game with no saved count yields an empty array,
	/// since GetInt falls back to 0. The cap of ten is fixed here and does not follow
	/// maxNumberOfScores.
	/// </summary>
	public HighScoreEntry[] GetHighScores(string gameName) {
		// get the number of high scores
		int numberOf = PlayerPrefs.GetInt(gameName + numberOfScoresID);
		// restrict the number of scores
		if (numberOf > 10)
			numberOf = 10;
		// create the array for the high scores
		HighScoreEntry[] highscores = new HighScoreEntry[numberOf];
		// the the high scores
		for (int i = 0; i < numberOf; i++) {
			// create the base string for the high score
			string baseString = gameName + i.ToString();
			// create the highscore entry
			highscores[i] = new HighScoreEntry();
			// add the game name
			highscores[i].gameName = PlayerPrefs.GetString(baseString + gameID);
			// add the player name
			highscores[i].playerName = PlayerPrefs.GetString(baseString + playerID);
			// add the score
			highscores[i].score = PlayerPrefs.GetInt(baseString + scoreID);
		}
		return highscores;
	}

	/// <summary>
	/// Appends to the next free slot until maxNumberOfScores is reached, then overwrites the worst
	/// entry in place, lowest when highestTop is set and highest otherwise. The new entry replaces
	/// it even when its own score is worse.
	/// </summary>
	public void AddHighScore(HighScoreEntry highScore) {
		// get the number of high scores
		int numberOf = PlayerPrefs.GetInt(highScore.gameName + numberOfScoresID);
		// if the highscore list is already full
		if (numberOf >= maxNumberOfScores) {
			// find the highscore to replace
			int replacementID = -1;
			// if the highest are displayed at the top
			if (highestTop) {
				// get all highscores
				HighScoreEntry[] highscores = GetHighScores(highScore.gameName);
				// create the score check
				int lowestScore = int.MaxValue;
				// find the lowest score
				for (int i = 0; i < highscores.Length; i++) {
					// if the score is lower than the lowest score so far
					if (highscores[i].score < lowestScore) {
						// save the score
						lowestScore = highscores[i].score;
						// save the id
						replacementID = i;
					}
				}
			}
			else {
				// get all highscores
				HighScoreEntry[] highscores = GetHighScores(highScore.gameName);
				// create the score check
				int highestScore = int.MinValue;
				// find the highest score
				for (int i = 0; i < highscores.Length; i++) {
					// if the score is higher than the highest score so far
					if (highscores[i].score > highestScore) {
						// save the score
						highestScore = highscores[i].score;
						// save the id
						replacementID = i;
					}
				}
			}
			// create the base string for the high score
			string baseString = highScore.gameName + replacementID.ToString();

			// replace the game name
			PlayerPrefs.SetString(baseString + gameID, highScore.gameName);
			// replace the player name
			PlayerPrefs.SetString(baseString + playerID, highScore.playerName);
			// replace the score
			PlayerPrefs.SetInt(baseString + scoreID, highScore.score);
		}
		// if the highscore list is not full yet
		else {
			// create the base string for the high score
			string baseString = highScore.gameName + numberOf.ToString();

			// set the game name
			PlayerPrefs.SetString(baseString + gameID, highScore.gameName);
			// set the player name
			PlayerPrefs.SetString(baseString + playerID, highScore.playerName);
			// set the score
			PlayerPrefs.SetInt(baseString + scoreID, highScore.score);

			// add one to the number of scores
			numberOf++;

			// increment the counter
			PlayerPrefs.SetInt(highScore.gameName + numberOfScoresID, numberOf);
		}
	}

	/// <summary>
	/// Deletes only the first ten slots and the count, matching the cap used when reading.
	/// </summary>
	public void ClearHighScores(string gameName) {
		// get the number of high scores
		int numberOf = PlayerPrefs.GetInt(gameName + numberOfScoresID);
		// restrict the number of scores
		if (numberOf > 10)
			numberOf = 10;
		// the the high scores
		for (int i = 0; i < numberOf; i++) {
			// create the base string for the high score
			string baseString = gameName + i.ToString();
			// clear the game name
			PlayerPrefs.DeleteKey(baseString + gameID);
			// clear the player name
			PlayerPrefs.DeleteKey(baseString + playerID);
			// clear the score
			PlayerPrefs.DeleteKey(baseString + scoreID);
		}
		// clear the number
		PlayerPrefs.DeleteKey(gameName + numberOfScoresID);
	}
}
