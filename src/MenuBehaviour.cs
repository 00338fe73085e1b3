using UnityEngine;

/// <summary>
/// A menu of GUI buttons laid out for originalWidth x originalHeight. Button i shows
/// displayNames[i] and, when pressed, calls OnButtonPressed with levelsToLoadOnClick[i].
/// </summary>
public class MenuBehaviour : MonoBehaviour
{
	public GUISkin skin;
	public ScalableMenuRect[] buttons;
	public string[] levelsToLoadOnClick;
	public string[] displayNames;

	public float originalWidth = 800;
	public float originalHeight = 600;

	protected GameController gameController;

	protected virtual void Start()
	{
		gameController = ESUtilities.GetObjectOfType<GameController>();
	}

	protected virtual void OnGUI()
	{
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / originalWidth, Screen.height / originalHeight, 1));

		for(int i = 0; i < buttons.Length; i++)
		{
			if(GUI.Button(buttons[i].GetScreenSpaceRect(), displayNames[i], skin.button))
			{
				OnButtonPressed(i, levelsToLoadOnClick[i], displayNames[i]);
			}
		}
	}

	protected virtual void OnButtonPressed(int number, string levelToLoadOnClick, string displayName)
	{
		gameController.LoadLevel(levelToLoadOnClick);
	}

	public virtual void Unload()
	{
		Destroy(gameObject);
	}
}
