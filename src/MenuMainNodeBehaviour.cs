/*
 * Remembers where the main menu node was moved to across level loads, using PlayerPrefs keys per
 * scene. OnLevelWasLoaded sets the static gameStarted flag, so the next Start restores the saved
 * position and then clears the flag. Escape slides the node back to the origin, or quits when it
 * is already there. Pausing parks the node at its initial position and resuming puts it back,
 * saving each time.
 */
using UnityEngine;

public class MenuMainNodeBehaviour : MonoBehaviour 
{
	public static bool gameStarted = false;  //static as this will persist during level loads
	public float timeToMove = 0.5f;

	public bool resetPositionOnExit = true;
	public Vector3 pausePosition = Vector3.zero;
	
	private bool moving = false;
	private bool moveEnabled = true;
	private float time = 0;
	private Vector3 startingPoint;
	protected Vector3 initialPosition;
	
	/// <summary>
	/// Start appends the scene name, so each scene keeps its own .x, .y and .z entries under this
	/// prefix.
	/// </summary>
	private string key = "MAIN_MENU_NODE_POS";
	
	// Use this for initialization
	private void Start()
	{
		initialPosition = transform.localPosition;
		
		key += Application.loadedLevelName;
		
		// False on the first load, so the node keeps its scene position; afterwards a missing key
		// reads as 0 from PlayerPrefs.GetFloat.
		if(gameStarted)
		{
			//set the position from playerprefs
			Vector3 position = Vector3.zero;
			
			position.x = PlayerPrefs.GetFloat(key+".x");
			position.y = PlayerPrefs.GetFloat(key+".y");
			position.z = PlayerPrefs.GetFloat(key+".z");
			
			transform.localPosition = position;
		}
		
		gameStarted = false;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && moveEnabled && resetPositionOnExit)
		{
			// A squared distance above 0.01 means the node is more than 0.1 units from the origin;
			// otherwise Escape quits.
			if(transform.localPosition.sqrMagnitude > 0.01f)
			{
				moving = true;
				moveEnabled = false;
				startingPoint = transform.localPosition;
			}
			else
			{
				Application.Quit();
			}
		}
		
		if(moving)
		{
			Vector3 endPoint = Vector3.zero;

			time += Time.deltaTime;
			float percent = MathHelper.Smootherstep(0, 1, time/timeToMove);
			transform.position = Vector3.Lerp(startingPoint, endPoint, percent);
		
			// The last eased step can stop short of the end, so arrival snaps to zero, unlocks
			// Escape and stores the position.
			if(time >= timeToMove)
			{
				transform.position = endPoint;
				time = 0;
				moving = false;
				moveEnabled = true;
				
				SavePosition();
			}
		}
	}
	
	public void SavePosition()
	{
		//save the position to playerprefs
		PlayerPrefs.SetFloat(key + ".x", transform.localPosition.x);
		PlayerPrefs.SetFloat(key + ".y", transform.localPosition.y);
		PlayerPrefs.SetFloat(key + ".z", transform.localPosition.z);
	}
	
	/// <summary>
	/// While paused, the stored position is the initial one; on resume the remembered position is
	/// put back and saved again.
	/// </summary>
	public void OnApplicationPause(bool didPause)
	{
		if(resetPositionOnExit)
		{
			if(didPause)
			{
				pausePosition = transform.localPosition;
				transform.localPosition = initialPosition;
				
				SavePosition();
			}
			else
			{
				transform.localPosition = pausePosition;
				SavePosition();
			}
		}
	}
	
	public void OnLevelWasLoaded(int level)
	{
		gameStarted = true;
	}
}
