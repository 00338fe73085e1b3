/*
 * A hidden level-jump menu. A touch with four or more fingers, or the F key, toggles activated.
 * While it is active, OnGUI draws six buttons that each load a menu scene through the
 * GameController with no delay.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour 
{
	/// <summary>
	/// Latches after a four-finger toggle so that holding the fingers down does not flip activated
	/// every frame; it clears once fewer than four touches remain.
	/// </summary>
	private bool pressed = false;
	public bool activated = false;
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if((Input.touchCount >= 4 && !pressed) || Input.GetKeyDown(KeyCode.F))
		{
			pressed = true;
			activated = !activated;
		}
		
		// The F key also sets the latch, but with no touches this clears it in the same frame;
		// GetKeyDown fires for only one frame anyway.
		if(Input.touchCount < 4)
		{
			pressed = false;
		}
	}
	
	public void OnGUI()
	{
		if(activated)
		{
			// Rects are raw screen pixels with no scaling, so the layout keeps its size whatever
			// the resolution.
			if(GUI.Button (new Rect (100, 100, 100, 100), "Golf"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenuGolf", 0);
			}
			if(GUI.Button (new Rect (300, 100, 100, 100), "Tennis"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenuTennis", 0);
			}
			if(GUI.Button (new Rect (500, 100, 100, 100), "Cooking\nGame"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenuCookingGame", 0);
			}
			if(GUI.Button (new Rect (100, 300, 100, 100), "On The Fly 1"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenuOnTheFly1", 0);
			}
			if(GUI.Button (new Rect (300, 300, 100, 100), "On The Fly 2"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenuOnTheFly2", 0);
			}
			if(GUI.Button (new Rect (500, 300, 100, 100), "Main menu"))
			{
				ESUtilities.GetObjectOfType<GameController>(false).LoadLevel("MainMenu", 0);
			}
		}
	}
}
