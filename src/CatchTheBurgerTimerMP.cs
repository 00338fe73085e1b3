using UnityEngine;

/**
 * <summary> 
 * Subclass of TimeRemaining. 
 * It is part of the Multiplayer Games.
 * </summary>
 */
public class CatchTheBurgerTimerMP : TimeRemaining {
	
	protected TextMesh textMesh;
	
	public override void Start () {
		base.Start();
		textMesh = GetComponentInChildren<TextMesh>();
	}
	
	public override void Update(){
		base.Update();
		// The text mesh is optional here, but SetTextEnabled below needs it to be present.
		if(textMesh) {
			textMesh.text = timeRemainingString;
		}
	}
			
	public override void SetTextEnabled(bool enabled) {
		base.SetTextEnabled(enabled);	
		textMesh.GetComponent<Renderer>().enabled = enabled;
	}
}
