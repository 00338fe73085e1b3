using UnityEngine;

/// <summary>
/// Levels load through the level "Proxy": LoadLevel notes the wanted level and loads "Proxy", and
/// the LevelProxy placed in that level then loads the noted one.
/// </summary>
public class LevelProxy : MonoBehaviour
{
	private static string levelName;
	private static int levelIndex = -1;

	public static void LoadLevel(string name)
	{
		levelName = name;
		Application.LoadLevel("Proxy");
	}

	public static void LoadLevel(int index)
	{
		levelName = null;
		levelIndex = index;
		Application.LoadLevel("Proxy");
	}

	private void Start()
	{
		if(levelName != null)
			Application.LoadLevel(levelName);
		else if(levelIndex >= 0)
			Application.LoadLevel(levelIndex);
	}
}
