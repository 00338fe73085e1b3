/*
 * Each menu button sets how many courses to play, taken from numberOfLevelsToPlay at the button's
 * number, and loads the first course through the persistent GolfGameController.
 */
using UnityEngine;

public class GolfMenuBehaviour : MenuBehaviour 
{
	public int[] numberOfLevelsToPlay;
	
	private GolfGameController golfGameController;

	protected override void Start ()
	{
		base.Start ();

		golfGameController = ESUtilities.GetObjectOfType<GolfGameController>();

		foreach(var number in numberOfLevelsToPlay)
		{
			if(1 > number || number > 9)
			{
				Debug.LogError("Illegal number of levels! Must be between 1 and 9!");
				Debug.DebugBreak();
			}
		}
	}

	protected override void OnButtonPressed (int number, string levelToLoadOnClick, string displayName)
	{	
		golfGameController.SetNumberCoursesToPlay(numberOfLevelsToPlay[number]);
		golfGameController.LoadLevel(0);
	}
}
