/*
 * Moves this object to follow the mouse at 10 units in front of the main camera, tracks the
 * per-frame movement delta, and routes touch or mouse input into press, hold and release handlers
 * that subclasses override. A press plays a swat sound and, while the game is running, shows the
 * next effect from a pool created in Start. Game behaviours register themselves in a selection
 * list. Removals are queued and applied at the start of the next Update, so a behaviour removed
 * during a frame stays listed until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorBehaviour : MonoBehaviour
{
	//VARIABLES
	
	public AudioClip swatSound;
	public float swatSoundVolume = 1f;
	public SwatEffectBehaviour swatEffect;
	public int numberOfSwatEffectsToCache = 16;
	/// <summary>
	/// Next pool slot to reuse; wraps back to 0 after the last one.
	/// </summary>
	int swatEffectIndex; //index used for cachedSwatEffects array
	SwatEffectBehaviour[] cachedSwatEffects;
	
	protected Vector3 worldPosition = new Vector3(), previousPosition = new Vector3(),deltaPosition = new Vector3(), screenPosition = new Vector3();
	
	public List<GenericGameBehaviour> currentlySelectedBehaviours = new List<GenericGameBehaviour>();
	public List<GenericGameBehaviour> unselectedBehavioursThisFrame = new List<GenericGameBehaviour>();
	
	public bool disableMouseInput;
	private bool activated;
	
	protected GameController gameController;
	
	//METHODS
	protected virtual void Start ()
	{
		gameController = ESUtilities.GetObjectOfType<GameController>(false);
		
		renderer.enabled = false;
		
		if(swatEffect)
		{
			swatEffectIndex = 0;
			cachedSwatEffects = new SwatEffectBehaviour[numberOfSwatEffectsToCache];
			
			for(int i=0;i<numberOfSwatEffectsToCache;++i)
			{
				cachedSwatEffects[i] = Instantiate(swatEffect) as SwatEffectBehaviour;
				
				if(!cachedSwatEffects[i])
				{
					Debug.LogError("cannot instantiate swat effect as behaviour!");
				}
				
				cachedSwatEffects[i].Disable();
			}
		}
	}
	
	protected virtual void Update()
	{
		UpdatePosition();
		
		bool touchInput = false;
		
		// Only Began, Moved and Ended are dispatched; stationary and cancelled touches are ignored
		// but still suppress the mouse handling below.
		foreach(Touch t in Input.touches)
		{
			Vector3 pos = new Vector3(t.position.x, t.position.y, 10);
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);
			
			switch(t.phase)
			{
				case TouchPhase.Began:
					this.HandleClickPressedAt(worldPos);
				break;
				case TouchPhase.Moved:
					this.HandleClickAt(worldPos);
				break;
				case TouchPhase.Ended:
					this.HandleClickReleasedAt(worldPos);
				break;
			}
			
			touchInput = true;
		}
		
		if(!touchInput && !disableMouseInput)
		{
			// GetButton is also true on the press frame, so HandleClickAt runs before
			// HandleClickPressedAt on that frame.
			if(Input.GetButton("Click"))
			{
				HandleClickAt(worldPosition);
			}
			
			if(Input.GetButtonDown("Click"))
			{
				HandleClickPressedAt(worldPosition);
			}
			
			if(Input.GetButtonUp("Click"))
			{
				HandleClickReleasedAt(worldPosition);
			}
		}
	}
	
	protected virtual void UpdatePosition()
	{
		// Applies the removals queued by RemoveFromSelection during the previous frame.
		ClearList();
		
		
		previousPosition = worldPosition;
		
		screenPosition = Input.mousePosition;
		Vector3 newMousePosition = new Vector3(screenPosition.x, screenPosition.y, 10);
		
		worldPosition = Camera.main.ScreenToWorldPoint(newMousePosition);
		
		transform.position = worldPosition;
		
		// For example, moving from (1,2,0) to (1.5,2,0) gives a delta of (0.5,0,0).
		deltaPosition = worldPosition - previousPosition;
	}
	
	protected virtual void LateUpdate()
	{
		
	}
	
	protected void ClearList()
	{
		foreach(GenericGameBehaviour b in unselectedBehavioursThisFrame)
		{
			currentlySelectedBehaviours.Remove(b);
		}
		
		unselectedBehavioursThisFrame.Clear();
	}
	
	public virtual Vector3 GetDelta()
	{
		return deltaPosition;
	}
	
	public virtual Vector3 GetScreenPosition()
	{
		return screenPosition;
	}
	
	public virtual Vector3 GetWorldPosition()
	{
		return worldPosition;
	}
	
	public virtual bool IsAnythingSelected()
	{
		// Scans every GenericGameBehaviour in the scene on each call, so cost grows with object
		// count.
		Object[] behaviours = FindObjectsOfType(typeof(GenericGameBehaviour));
		
		foreach(Object b in behaviours)
		{
			GenericGameBehaviour behaviour = b as GenericGameBehaviour;
			
			if(behaviour.IsSelected() || behaviour.IsColliding())
			{
				return true;
			}
		}
		
		return false;
	}
	
	public virtual void AddToSelection(GenericGameBehaviour behaviour)
	{
		currentlySelectedBehaviours.Add(behaviour);
	}
	
	public virtual void RemoveFromSelection(GenericGameBehaviour behaviour)
	{
		unselectedBehavioursThisFrame.Add(behaviour);
	}
	
	public virtual List<GenericGameBehaviour> GetSelection()
	{
		return currentlySelectedBehaviours;
	}
	
	//input functions
	public virtual void HandleClickPressedAt(Vector3 position)
	{
		PlaySwatEffectAt(position);
	}
	
	public virtual void PlaySwatEffectAt(Vector3 position)
	{
		// The sound plays whatever the game state; only the visual effect is gated.
		if(swatSound)
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(swatSound, swatSoundVolume);
		
		if(swatEffect && gameController.gameStarted && !gameController.IsPaused() && !gameController.gameOver)
		{
			cachedSwatEffects[swatEffectIndex++].Enable(position);
			
			// With 16 cached effects, using slot 15 moves the index to 16, which wraps to 0.
			if(swatEffectIndex >= cachedSwatEffects.Length)
			{
				swatEffectIndex -= cachedSwatEffects.Length;
			}
		}
	}
	
	public virtual void HandleClickAt(Vector3 position)
	{
		
	}
	
	public virtual void HandleClickReleasedAt(Vector3 position)
	{
		
	}
}
