/*
 * A menu button that loads a scene and grows while held. Awake records the base and maximum
 * scales, finds the GameController and child GUIText, and sets the localized label. Update moves
 * scaleFactor toward 1 while the button is held, or toward 0 otherwise, over timeToScale seconds,
 * and lerps the scale. LateUpdate then places the label so that it follows the scale already
 * applied that frame.
 */
using UnityEngine;

public class MenuButtonBehaviour : ButtonBehaviour 
{
	public string levelToLoad;
	public string displayName;
	
	public Vector3 textOffset;
	
	public float scaleMultiplier = 1.1f;
	public float timeToScale = 0.1f;
	
	protected GameController gameController;
	protected GUIText guiNameText;
	
	//Scaling
	protected Vector3 initialScale;
	protected Vector3 maxScale;
	/// <summary>
	/// 0 means initialScale and 1 means maxScale; the button press direction is kept in scalingUp.
	/// </summary>
	protected float scaleFactor = 0.0f;
	protected bool scalingUp = false;
	
	protected override void Awake()
	{
		base.Awake();
		
		initialScale = transform.localScale;
		maxScale = initialScale * scaleMultiplier;
		
		gameController = ESUtilities.GetObjectOfType<GameController>(activeOnly: false);
		guiNameText = GetComponentInChildren<GUIText>();
		// An empty displayName leaves the label blank instead of looking up a translation.
		if(displayName != string.Empty)
		{
			guiNameText.text = Language.Get(displayName, "Menu");
		}
		else
		{
			guiNameText.text = string.Empty;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		if(scalingUp)
		{
			if(scaleFactor < 1)
			{
				// With timeToScale 0.1 at 60 fps each frame adds about 0.167, so the factor can
				// pass 1 for a frame; Vector3.Lerp clamps t, keeping the scale in range, and the
				// next frame snaps it to 1.
				scaleFactor += Time.deltaTime / timeToScale;
			}
			else
			{
				scaleFactor = 1.0f;
			}
		}
		else
		{
			if(scaleFactor > 0)
			{
				scaleFactor -= Time.deltaTime / timeToScale;
			}
			else
			{
				scaleFactor = 0.0f;
			}
		}
		transform.localScale = Vector3.Lerp(initialScale, maxScale, scaleFactor);
	}
	
	public virtual void LateUpdate()
	{
		UpdateText();
	}
	
	protected void UpdateText()
	{
		if(guiNameText)
		{
			Vector3 offset = textOffset;
			// The offset grows with the button so the label keeps its relative place during the
			// press scaling.
			offset.Scale(transform.localScale);
			
			Vector3 position = guiCamera.WorldToScreenPoint(transform.position + offset);
			position.z = 0;
			// Dividing by the screen size turns pixel coordinates into 0..1 viewport coordinates,
			// the space GUIText positions use.
			position.Scale(new Vector3(1.0f/Screen.width, 1.0f/Screen.height, 1.0f));
			
			guiNameText.transform.position = position;
		}
	}
	
	public override void OnButtonDown()
	{
		base.OnButtonDown();
		scalingUp  = true;
	}
	
	public override void OnButtonUp()
	{
		base.OnButtonUp();
		scalingUp = false;
	}
	
	public override void OnButtonActivate()
	{
		base.OnButtonActivate();
		
		float audioDelay = 0.0f;
		if(onButtonActivateSound != null)
		{
			audioDelay = onButtonActivateSound.length;
		}

		// With no level set, activation only plays sounds.
		if(levelToLoad != string.Empty)
		{
			gameController.LoadLevel(levelToLoad, audioDelay);
		}
		PlayOnButtonDownSound();
	}
}
