/*
 * A mini-golf level-select button. Start checks that the course count lies between 1 and 9.
 * Activation passes the multiplayer flag and course count to the GolfGameController, then loads
 * the single-player or multiplayer tutorial scene.
 */
using UnityEngine;

public class GolfLevelButtonBehaviour : ButtonBehaviour 
{
	private GolfGameController golfGameController;
	
	public bool multiplayer = false;
	public int numberOfCoursesToPlay = 1;
	
	protected override void Start()
	{
		base.Start();
		
		golfGameController = ESUtilities.GetObjectOfType<GolfGameController>(activeOnly: false);
		
		// An out-of-range count logs an error and breaks into the debugger, but execution
		// continues, so the bad value is still handed on at activation.
		if(1 > numberOfCoursesToPlay || numberOfCoursesToPlay > 9)
		{
			Debug.LogError("Illegal number of courses! Must be between 1 and 9!");
			Debug.DebugBreak();
		}
	}
	
	public override void OnButtonActivate()
	{
		base.OnButtonActivate();
		golfGameController.SetMultiplayer(multiplayer);
		golfGameController.SetNumberCoursesToPlay(numberOfCoursesToPlay);
		
		if(multiplayer)
		{
			ESUtilities.GetObjectOfType<GameController>(activeOnly: false).LoadLevel("Mini-golfMPTutorial", 0);
		}
		else
		{
			ESUtilities.GetObjectOfType<GameController>(activeOnly: false).LoadLevel("Mini-golfTutorial", 0);
		}
		
	}
}
