/*
 * On activation, loads levelToLoad through the GameController, passing the activate sound's length
 * as the delay, or zero when there is no sound.
 */
using UnityEngine;

public class BackToMainMenuButtonBehaviour : ButtonBehaviour 
{
	public string levelToLoad = "MainMenu";
	
	override public void OnButtonActivate()
	{
		base.OnButtonActivate();
		
		float audioDelay = 0.0f;
		if(onButtonActivateSound != null)
		{
			audioDelay = onButtonActivateSound.length;
		}
		
		ESUtilities.GetObjectOfType<GameController>(false).LoadLevel(levelToLoad, audioDelay);
	}
}
