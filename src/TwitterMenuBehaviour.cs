/*
 * A Twitter settings menu drawn in immediate mode. ScalableMenuRect stores a centre and size in an
 * 800x600 reference layout and returns the top-left Rect that GUI calls need. OnGUI scales the GUI
 * matrix from the reference size to the current screen. It draws a register button, then either
 * PIN entry with a submit button or a test-tweet button, and finally an Ok button that returns to
 * the options menu.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ScalableMenuRect
{
	public Vector2 position = new Vector2(100, 100);
	public Vector2 size = new Vector2(200, 50);
	
	public Vector2 GetScreenSpacePosition()
	{
		// Converts centre to top-left: the defaults, position (100,100) and size (200,50), give
		// Rect(0,75,200,50).
		float x = position.x - size.x * 0.5f;
		float y = position.y - size.y * 0.5f;
		
		return new Vector2(x,y);
	}
	
	public Vector2 GetScreenSpaceSize()
	{
		float x = size.x;
		float y = size.y;
		
		return new Vector2(x,y);
	}
	
	public Rect GetScreenSpaceRect()
	{
		Vector2 screenSpacePosition = GetScreenSpacePosition();
		Vector2 screenSpaceSize = GetScreenSpaceSize();
		
		return new Rect(screenSpacePosition.x, screenSpacePosition.y, screenSpaceSize.x, screenSpaceSize.y);
	}
}

[ExecuteInEditMode]
public class TwitterMenuBehaviour : MonoBehaviour 
{
	public GUISkin skin;
	public bool showPIN = false;
	
	private TwitterController twitterController;
	
	public ScalableMenuRect register;
	public ScalableMenuRect testTweet;
	public ScalableMenuRect pinTextField;
	public ScalableMenuRect pinConfirm;
	public ScalableMenuRect ok;
	
	public float originalWidth = 800;
	public float originalHeight = 600;
	
	private string pin = string.Empty;
	
	private void Start () 
	{
		twitterController = FindObjectOfType(typeof(TwitterController)) as TwitterController;
	}
	
	private void Update () 
	{
	}
	
	private void OnGUI()
	{
		Vector3 wantedScreenSize = new Vector3(1.0f / originalWidth, 1.0f / originalHeight, 1.0f);
		Vector3 currentScreenSize = new Vector3(Screen.width, Screen.height, 1.0f);
		
		Vector3 scaleFactor = wantedScreenSize;
		// The component-wise product is screen size over reference size; on a 1600x1200 screen the
		// factor is (2,2,1), so layout coordinates are drawn twice as large.
		scaleFactor.Scale(currentScreenSize);
		
		GUI.matrix = Matrix4x4.Scale(scaleFactor);
		
		/*If authenticated hide pin authentication layout */
		if (twitterController.IsPinVerified()) 
		{
			showPIN = false;
		}
		
		// Both branches request a token and show the PIN field; only the button label differs.
		if (twitterController.IsTwitterAvailable()) 
		{
			if (GUI.Button(register.GetScreenSpaceRect(),"Register a different\nTwitter account", skin.button))
			{
				twitterController.RequestToken();
				showPIN = true;
			}
		} 
		else 
		{
			if (GUI.Button(register.GetScreenSpaceRect(),"Register game\nwith Twitter", skin.button))
			{
				twitterController.RequestToken();
				showPIN = true;
			}		
		}
		
		if (showPIN) 
		{	
			// The typed PIN is held in a field because OnGUI redraws the text field from scratch
			// on every call.
			pin = GUI.TextField(pinTextField.GetScreenSpaceRect(),pin);
			
			if (GUI.Button(pinConfirm.GetScreenSpaceRect(), "submit pin",skin.button))
			{
				twitterController.AccessToken(pin);
			}
		} 
		else 
		{
			if (GUI.Button(testTweet.GetScreenSpaceRect(),"Test Tweet", skin.button)) 
			{
				DateTime myDate = System.DateTime.Now;
				// The test tweet carries the local time, formatted as hours, minutes, seconds,
				// day, month and year.
				string now = myDate.ToString("HH:mm:ss - dd MMM yyyy ");
				string tweet = "This is a test tweet by FS-Game. Posted On:" + now;
				twitterController.PostTweet(tweet);
			}
		}
		
		if (GUI.Button(ok.GetScreenSpaceRect(),"Ok", skin.button)) 
		{
			Application.LoadLevel("OptionsMenu");
		}
	}
}
