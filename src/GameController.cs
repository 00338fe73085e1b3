/*
 * Holds the game state that other behaviours poll: started, paused and game over flags, with pause
 * and game over applied through Time.timeScale. Start locates the ScoreManager and IngameMenu and
 * finds or instantiates the AudioController. Update starts the game on the first click while the
 * menu is shown, toggles pause, and saves numbered screenshots. LoadLevel fades a full-screen
 * overlay to opaque in real time before handing the scene change to LevelProxy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	//VARIABLES
	
	public bool gameOver = false;
	public bool paused = false;
	public bool gameStarted = false;
	
	public bool loadingLevel = false;
	
	public bool showVersion = true;
	
	private string version = "0.1.22 (alpha)";
	
	public string gameName;
	
	public bool noIngameMenu = false;
	public bool noScoreManager = false;
	
	protected ScoreManager scoreManager;
	protected IngameMenu ingameMenu;
	
	protected AudioController audioController;
	
	public Transform audioControllerPrefab;
	
	public Transform overlay;
	
	public AudioClip gameOverSound;
	public float gameOverSoundVolume;
	
	public bool gameOverLastFrame;
	
	//METHODS
	public virtual void Start()
	{
		gameOver = false;
		
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>(noScoreManager);
		
		ingameMenu = ESUtilities.GetObjectOfType<IngameMenu>(noIngameMenu);
		
		if(string.IsNullOrEmpty(gameName))
			Debug.LogWarning("gameName is empty!");
		
		audioController = ESUtilities.GetObjectOfType<AudioController>(true);
		
		// Without an existing AudioController, one is built from audioControllerPrefab, which must
		// carry that component.
		if(!audioController)
		{
			Transform audioControllerInstance = Instantiate(audioControllerPrefab) as Transform;
			audioController = audioControllerInstance.GetComponent<AudioController>();
			
			if(!audioController)
			{
				Debug.LogError("cannot instatiate audio controller!");
			}
		}
		
		
		Application.targetFrameRate = 60;
		gameObject.transform.position = Vector3.zero;
		overlay.renderer.enabled = false;
	}
	
	public virtual void OnDisable()
	{
		//make sure time is set towards normal when the level unloads
		Time.timeScale = 1;
	}
	
	public virtual void Update()
	{
		if(Input.GetKey("escape"))
		{
		}
		
		if(Input.GetButtonDown("Pause")) {
			// Pausing is blocked once the game is over, so a pause toggle cannot set timeScale
			// back to 1 after SetGameOver froze it.
			if(!IsGameOver())
				SetPaused(!paused);
		}
		
		//show mainmenu
		if(ingameMenu != null && !gameStarted)
		{
			ingameMenu.SetStartup(true);
		}
		
		// The first click while not started starts the game and hides the startup menu; later
		// clicks do nothing here.
		if(ingameMenu != null && Input.GetButtonDown("Click"))
		{
			if(!gameStarted)
			{
				gameStarted = true;
				ingameMenu.SetStartup(false);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.F10))
		{
			// The counter persists in PlayerPrefs, so numbering continues across sessions; count 7
			// gives a name ending in 007.png.
			int ssCount = PlayerPrefs.GetInt("ScreenShotCount", 0);
			ssCount += 1;
			PlayerPrefs.SetInt("ScreenShotCount", ssCount);
			
			Debug.Log("Screenshot: FlySwatterScreenShot_" + (ssCount.ToString().PadLeft(3, '0') + ".png"));
			Application.CaptureScreenshot("FlySwatterScreenShot_" + (ssCount.ToString().PadLeft(3, '0') + ".png"));
		}
	}
	
	/// <summary>
	/// Runs after every Update, so during a frame's Updates gameOverLastFrame still holds the
	/// previous frame's value, which IsGameOver(true) relies on.
	/// </summary>
	public virtual void LateUpdate()
	{
		//must be here instead of update!
		gameOverLastFrame = gameOver; //keeps track
	}
	
	public virtual string GetGameOverString()
	{
		string dateTime = GetCurrentDateTime();
		
		return "I just scored: "+GetScore()+" Points in the "+gameName+" Game ("+dateTime+")";
	}
	
	public virtual int GetScore()
	{
		// Returns GetScore(0) cast to int, or -1 when there is no ScoreManager.
		if(scoreManager)
			return (int)scoreManager.GetScore(0);
		else
			return -1; //error code
	}
	
	public virtual string GetCurrentDateTime()
	{
		return System.DateTime.Now.ToString("HH:mm:ss - dd MMM yyyy ");
	}
	
	//Set/Get Game over
	//we place the equality check here to ensure no-one changes the gameOver var directly
	public bool IsGameOver(bool firstTimeGameOver = false)
	{
		// True only on the frame gameOver becomes set: SetGameOver(true) yields true for calls
		// after it in that frame and false once LateUpdate has copied the flag.
		if(firstTimeGameOver)
		{
			if(gameOver && !gameOverLastFrame)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return gameOver;
		}
	}
	
	public void SetGameOver(bool gameOver)
	{
		if(gameOver)
		{
			// Passing false leaves timeScale unchanged; OnDisable sets it back to 1.
			Time.timeScale = 0;
			
			if(gameOverSound)
			{
				audioController.PlaySound(gameOverSound, gameOverSoundVolume);
			}
		}
		
		this.gameOver = gameOver;
	}
	
	//Set/Get Paused
	public bool IsPaused()
	{
		return paused;
	}
	
	public void SetPaused(bool paused)
	{
		this.paused = paused;
		
		if(paused)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
		
		if(ingameMenu != null)
			ingameMenu.SetPaused(paused);
	}
	
	//Display error is something is not filled in with inspector parameter is the argument type is used
	protected void Validate<T>(T obj)
	{
		if(obj == null)
			Debug.LogWarning(typeof(T).ToString()+" not found!");
	}
	
	private void OnGUI()
	{
		if(showVersion)
		{
		}
	}
	
	public void LoadLevel(string levelName, float minimumTimeToWait = 0)
	{
		StartCoroutine(FadeAndLoadLevel(levelName, minimumTimeToWait));
	}
	
	public void LoadLevel(int levelIndex, float minimumTimeToWait = 0)
	{
		StartCoroutine(FadeAndLoadLevel(levelIndex, minimumTimeToWait));
	}
	
	private IEnumerator FadeAndLoadLevel(string LevelName, float minimumTimeToWait)
	{
		yield return StartCoroutine(DoFadeOut(minimumTimeToWait));
		
		LevelProxy.LoadLevel(LevelName);
	}
	
	private IEnumerator FadeAndLoadLevel(int LevelIndex, float minimumTimeToWait)
	{
		yield return StartCoroutine(DoFadeOut(minimumTimeToWait));
		
		LevelProxy.LoadLevel(LevelIndex);
	}
	
	private IEnumerator DoFadeOut(float minimumTimeToWait)
	{
		loadingLevel = true;
		
		float fadeOutTime = 0.25f;
        // Real time is used because timeScale may be 0 here after a pause or game over, which
        // would stall scaled time.
        float startingTime = Time.realtimeSinceStartup;
		// Example: minimumTimeToWait 1 gives 0.75 s extra, so alpha reaches 1 at 0.25 s and the
		// screen stays covered until 1 s has passed; values below 0.25 add nothing.
		float extraWaitTime = Mathf.Max(minimumTimeToWait - fadeOutTime, 0);
		
		overlay.renderer.enabled = true;
		
		Color color = overlay.renderer.material.color;
		overlay.renderer.material.renderQueue = 5001; //5000 is overlay, we wanna render right on top of that!
		
		

        while(startingTime + fadeOutTime + extraWaitTime > Time.realtimeSinceStartup)
        {
			float deltaTime = Time.realtimeSinceStartup - startingTime;
			float factor = Mathf.Clamp01(deltaTime / fadeOutTime);
			
			color.a = factor;
			
			overlay.renderer.material.color = color;
			
			yield return null;
        }
		
		// Forces full opacity in case the loop ended before the factor reached exactly 1.
		color.a = 1;
		overlay.renderer.material.color = color;
		
		yield return null;
	}
}
