/*
 * Turns a transform into a clickable screen-space button. Awake picks the GUI camera and projects
 * the transform's world bounds into a screen rectangle, and while the button is visible Update
 * tests the mouse against that rectangle each frame. A press inside swaps the up visual for the
 * down visual. A release inside after that press restores the up visual and runs the registered
 * activate callbacks. Dragging out while pressed restores the up visual once and cancels
 * activation for that press, and each change plays its own optional sound through the
 * AudioController found in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonBehaviour : MonoBehaviour
{
	//VARIABLES
	public Transform buttonUp, buttonDown;
	
	/// <summary>
	/// Screen-space corners of the button; z is forced to minus and plus infinity so depth never
	/// excludes the mouse.
	/// </summary>
	protected Vector3 min, max;
	protected Camera guiCamera;
	
	public bool clicked = false, visible = false;
	/// <summary>
	/// Set when the pointer left the button during a press, so that press can no longer activate;
	/// cleared on every release.
	/// </summary>
	protected bool buttonReleasedHandled = false;
	
	public AudioClip onButtonUpSound,onButtonDownSound,onButtonActivateSound;
	
	public float onButtonUpVolume = 1f, onButtonDownVolume = 1f, onButtonActivateVolume = 1f;
	
	//HANDLERS
	public delegate void OnButtonActivateDelegate();
	
	/// <summary>
	/// Created in Awake, so RegisterActivateCallback must not run before this object's Awake.
	/// </summary>
	private List<OnButtonActivateDelegate> onButtonActivateDelegates;
	
	//MEMBERS
	protected Vector3 previousPosition;
	
	protected AudioController audioController;
	
	//METHODS
	
	protected virtual void Awake()
	{
		GameObject guiCameraGameObject = GameObject.FindGameObjectWithTag("GUI Camera");
		
		// Falls back to the main camera when no object carries the GUI Camera tag.
		if(guiCameraGameObject == null)
		{
			guiCamera = Camera.main;
		}
		else
		{
			guiCamera = guiCameraGameObject.camera;
		}
		
		GetMinMax();
		
		if(!buttonUp.renderer)
			Debug.LogError("The 'Button Up' needs a renderer!");
		
		if(!buttonDown.renderer)
			Debug.LogError("The 'Button Down' needs a renderer!");
		else
			buttonDown.renderer.enabled = false;
		
		onButtonActivateDelegates = new List<OnButtonActivateDelegate>();
	}
	
	protected virtual void Start()
	{
		audioController = ESUtilities.GetObjectOfType<AudioController>(false);
	}
	
	public virtual void Update()
	{
		if(visible)
		{
			if(MathHelper.Between(Input.mousePosition, min, max))
			{
				if(Input.GetButtonDown("Click"))
				{
					clicked = true;
					
					OnButtonDown();
				}
				
				if(Input.GetButtonUp("Click"))
				{
					// A release that follows an outside drag finds the flag set and does not
					// activate, even if the pointer came back over the button.
					if(clicked && !buttonReleasedHandled)
					{
						OnButtonUp();
						OnButtonActivate();
					}
					clicked = false;
				}
			}
			else
			{
				if(clicked)
				{
					if(!buttonReleasedHandled)
					{
						OnButtonUp();
						buttonReleasedHandled = true;
					}
					
					if(Input.GetButtonUp("Click"))
					{
						clicked = false;
					}
				}
			}
			
			// Reset outside the hover test so a release anywhere ends the drag-out state.
			if(Input.GetButtonUp("Click"))
			{
				buttonReleasedHandled = false;
			}
		}
		
		//if position changed
		if(previousPosition != transform.position)
		{
			GetMinMax();
			
			previousPosition = transform.position;
		}
	}
	
	public virtual void OnButtonDown()
	{
		buttonUp.renderer.enabled = false;
		buttonDown.renderer.enabled = true;
		
		PlayOnButtonDownSound();
	}
	
	public virtual void OnButtonUp()
	{
		buttonUp.renderer.enabled = true;
		buttonDown.renderer.enabled = false;
		
		PlayOnButtonUpSound();
	}
	
	public virtual void OnButtonActivate()
	{
		if(onButtonActivateDelegates != null)
		{
			// Callbacks run in registration order; a callback added twice runs twice.
			foreach(OnButtonActivateDelegate d in onButtonActivateDelegates)
			{
				d();
			}
		}
		
		PlayOnButtonActivateSound();
	}
	
	public void RegisterActivateCallback(OnButtonActivateDelegate callback)
	{
		onButtonActivateDelegates.Add(callback);
	}
	
	//Quick scene view debugging
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawWireCube(transform.position, transform.lossyScale);
	}
	
	protected void GetMinMax()
	{
		// Abs keeps the corners ordered when the scale is negative; e.g. position (0,0,0) and
		// scale (-2,1,1) give corners (-1,-0.5,-0.5) and (1,0.5,0.5).
		Vector3 cMin = transform.position - MathHelper.Abs(transform.lossyScale) * 0.5f;
		Vector3 cMax = transform.position + MathHelper.Abs(transform.lossyScale) * 0.5f;
		
		min = guiCamera.WorldToScreenPoint(cMin);
		max = guiCamera.WorldToScreenPoint(cMax);
		min.z = Mathf.NegativeInfinity;
		max.z = Mathf.Infinity;
	}
	
	//AUDIO
	public virtual void PlayOnButtonUpSound()
	{
		if(onButtonUpSound != null)
			audioController.PlaySound(onButtonUpSound, onButtonUpVolume);
	}
	
	public virtual void PlayOnButtonDownSound()
	{
		if(onButtonDownSound != null)
			audioController.PlaySound(onButtonDownSound, onButtonDownVolume);
	}
	
	public virtual void PlayOnButtonActivateSound()
	{
		if(onButtonActivateSound != null)
			audioController.PlaySound(onButtonActivateSound, onButtonActivateVolume);
	}
	
	//visibility
	public void SetVisible(bool visible)
	{
		// Only toggles on change. Every MeshRenderer in children is switched, but the down visual
		// is only ever hidden here.
		if(this.visible != visible)
		{
			MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
			
			foreach(MeshRenderer r in renderers)
			{
				r.enabled = visible && r != buttonDown.renderer;
			}
			
			this.visible = visible;
		}
	}
}
