/*
 * Keeps the course sequence across scene loads: a single instance survives loading, tracks which
 * course is being played and loads the next one from the single-player or multiplayer name list
 * until coursesToPlay is reached.
 */
using UnityEngine;

public class GolfGameController : MonoBehaviour 
{
	public int currentCourse = 0;

	public int coursesToPlay = 1;

	public string[] levelNames;

	public string[] multiplayerLevelNames;

	protected bool multiplayer;

	protected virtual void Start()
	{
		// Any later copy destroys itself, so the first instance keeps its course count.
		if(ESUtilities.GetObjectOfType<GolfGameController>() != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}	

	protected virtual void 	Update () 
	{
		
	}

	public virtual void OnCourseComplete()
	{
		currentCourse += 1;
		// Example: with coursesToPlay 3, the third completion makes currentCourse 3, ends the game
		// and resets it to 0.
		if(currentCourse >= coursesToPlay)
		{
			ESUtilities.GetObjectOfType<GameController>().SetGameOver(true);
			currentCourse = 0;
		}
		else
		{		
			LoadLevel(currentCourse);
		}
	}

	public virtual void SetNumberCoursesToPlay(int number)
	{
		coursesToPlay = number;
		currentCourse = 0;
	}

	public virtual void Unload()
	{
		ESUtilities.GetObjectOfType<GolfMenuBehaviour>().Unload();
		Destroy(gameObject);
	}

	public virtual void LoadLevel(int index)
	{
		if(multiplayer)
		{
			ESUtilities.GetObjectOfType<GameController>().LoadLevel(multiplayerLevelNames[index]);
		}
		else
		{
			ESUtilities.GetObjectOfType<GameController>().LoadLevel(levelNames[index]);
		}
	}

	public virtual void SetMultiplayer(bool multiplayer)
	{
		this.multiplayer = multiplayer;
	}
}
