/*
 * A mole whose every click also shows the splash screen.
 */
using UnityEngine;

public class WhackABombBehaviour : MoleBehaviour
{
	public override void HandleClickPressed()
	{
		base.HandleClickPressed();
		
		ESUtilities.GetObjectOfType<SplashScreenBehaviour>().ShowSplashScreen();
	}
}
