using UnityEngine;

/// <summary>
/// Counts the game's time down while the game runs (started, not over) and ends the game when it
/// runs out. The remaining time shows as m:ss in timeText, if set.
/// </summary>
public class TimeRemaining : MonoBehaviour
{
	public float totalTime = 120;
	public TextMesh timeText;
	public string timeRemainingString;

	protected float currentTime;
	protected GameController gameController;

	public virtual void Start()
	{
		currentTime = totalTime;
		gameController = ESUtilities.GetObjectOfType<GameController>();
	}

	public virtual void Update()
	{
		if(gameController && gameController.gameStarted && !gameController.IsGameOver())
		{
			currentTime -= Time.deltaTime;
			if(IsGameDone())
			{
				currentTime = 0;
				SetGameOver();
			}
		}

		// Rounded up, so 0:00 shows only once the time is out.
		int seconds = Mathf.CeilToInt(GetGameTimeRemaining());
		timeRemainingString = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
		if(timeText) timeText.text = timeRemainingString;
	}

	public virtual float GetGameTimeRemaining()
	{
		return currentTime;
	}

	/// <summary>
	/// The time elapsed since the game started.
	/// </summary>
	public virtual float GetGameTime()
	{
		return totalTime - currentTime;
	}

	/// <summary>
	/// Elapsed over total time, from 0 at the start to 1 at the end.
	/// </summary>
	public virtual float GetGameProgress()
	{
		return Mathf.Clamp01(GetGameTime() / totalTime);
	}

	public virtual bool IsGameDone()
	{
		return currentTime <= 0;
	}

	public virtual void SetGameOver()
	{
		gameController.SetGameOver(true);
	}

	public virtual void SetTextEnabled(bool enabled)
	{
		if(timeText) timeText.renderer.enabled = enabled;
	}
}
