/*
 * Runs turn-based curling. A coroutine spawns a stone tinted with the current player's color and
 * keeps the camera at a reset point until the stone is thrown and has left the starting area. It
 * then follows the stone until it stops. After each stone the game either ends, once every player
 * has used numberOfThrows, or passes to the next player in round-robin order.
 */
using UnityEngine;
using System.Collections;

public class CurlingGame : MonoBehaviour {
	

	
	public Transform stonePrefab;
	
	public int numberOfPlayers = 1;
	public int numberOfThrows = 4;
	
	private int currentPlayer = 0;
	
	public Transform cameraResetPosition;
	
    public GUIText guiThrowsRemaining = null;
	
	public class Player {
		public Color color;
		public int currentThrow;
		public bool ai;
		
		public Player() {
			color = Color.white;
		}
	}
	
	public Player[] players;
	
	private CurlingCameraBehaviour cameraBehaviour;
	
	private StoneBehaviour currentStone;
	
	// Use this for initialization
	void Start () {
		// Rebuilt from numberOfPlayers, so each player starts white with zero throws whatever the
		// inspector held.
		players = new Player[numberOfPlayers];
		for (int i = 0; i < numberOfPlayers; i++) {
			players[i] = new Player();
		}
		
		cameraBehaviour = ESUtilities.GetObjectOfType<CurlingCameraBehaviour>();
		
		StartCoroutine(GameLoop());
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	IEnumerator GameLoop () {

		while (true) {
			currentStone = SpawnStone();
			cameraBehaviour.changeTarget(cameraResetPosition);
			
			
			while (!currentStone.thrown || !currentStone.leftStartingArea) {
				yield return null;
			}
			
			cameraBehaviour.changeTarget(currentStone.transform);
			
			while (!currentStone.stopped) {
				yield return null;
			}
			
			if (GameEnded()) {
				yield return StartCoroutine(EndGame());
				break;
			}
			
			GoToNextPlayer();
		}
	}
	
	StoneBehaviour SpawnStone() {
		var instance = Instantiate(stonePrefab) as Transform;
		var stoneBehaviour = instance.GetComponent<StoneBehaviour>();
		stoneBehaviour.renderer.material.color = players[currentPlayer].color;
		players[currentPlayer].currentThrow += 1;
		// Counted after the increment, so with 4 throws the first stone shows 3.
		int throwsRemaining = numberOfThrows - players[currentPlayer].currentThrow;
        guiThrowsRemaining.text = throwsRemaining.ToString();
        
		
		if (!stoneBehaviour) {
			Debug.LogError("stonePrefab has no StoneBehaviour Component!");
		}
		
		return stoneBehaviour;
	}
	
	void GoToNextPlayer () {
		currentPlayer++;
		// Wraps around, so with 2 players the indices go 0, 1, 0, 1.
		currentPlayer %= numberOfPlayers;
	}
	
	bool GameEnded () {
		bool ended = true;
		
		// An empty players array leaves ended true.
		foreach (Player player in players) {
			if (player.currentThrow < numberOfThrows) {
				ended = false;
			}
		}
		
		return ended;
	}
	
	IEnumerator EndGame()
	{
		// Three-second pause before the GameController is told the game is over.
		yield return new WaitForSeconds(3);
		
		ESUtilities.GetObjectOfType<GameController>().SetGameOver(true);
		yield return null;
	}
}
