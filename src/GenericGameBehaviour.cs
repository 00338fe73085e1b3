/*
 * Base class for game objects that react to the cursor. Each frame, while the game is neither
 * paused nor over, it ray casts touches and the mouse against its own collider and turns the
 * results into press, drag and release calls for subclasses to override. Selection changes are
 * compared with the previous frame's state, which is kept in LateUpdate, and are reported to
 * CursorBehaviour's selection list. It also forwards score and timer queries to ScoreManager and
 * TimeRemaining, defers destruction to LateUpdate, and can be deactivated to stop input handling.
 */
using System;
using UnityEngine;

public class GenericGameBehaviour : MonoBehaviour
{
	//VARIABLES
	public bool useColliderInput = false;
	protected bool objectSelected;
	protected bool objectCollision;
	
	protected GameController gameController;
	protected CursorBehaviour cursor;
	protected TimeRemaining timer;
	protected ScoreManager scoreManager;
	protected bool previouslySelected;
	protected bool handleSelection;
	
	protected bool multiTouch;
	/// <summary>
	/// Index in Input.touches of the last touch that hit this collider; -1 until one does.
	/// </summary>
	protected int touchId = -1;
	protected bool touchRayHit;
	
	protected Vector3 lastTouchPosition;
	protected Vector3 deltaTouch;
	
	private bool toBeDestroyed = false;
	
	protected bool behaviourActive = true;
	
	protected bool started = false;
	
	//METHODS
	public virtual void Start()
	{
		gameController = ESUtilities.GetObjectOfType<GameController>(false);
		
		cursor = ESUtilities.GetObjectOfType<CursorBehaviour>(false);
		
		timer = ESUtilities.GetObjectOfType<TimeRemaining>(true);
		
		scoreManager = ESUtilities.GetObjectOfType<ScoreManager>(true);
		
		lastTouchPosition = Vector3.zero;
		
		started = true;
	}
	
	public virtual void Initialize()
	{
		/* 
		Use this function instead of the Start() since
		Unity1 doesn't have a way of providing start order,
		therefore use this function in the required components
		instead of the start function
		*/
	}
	
	public virtual void Update()
	{
		if(!behaviourActive)
			return;
		
		//handle input
		//one or more fingers
		
		bool gameOngoing = false;
		
		//check game state
		if(gameController)
		{
			if(!gameController.IsPaused() && !gameController.IsGameOver())
			{
				gameOngoing = true;
			}
		}
		else
		{
			gameOngoing = true;
			Debug.LogWarning("no gamecontroller found! Did you call base.Start()?");
		}
		
		
		bool click = false, drag = false, release = false, releaseByMouse = false;
		
		// Ray mask covering every layer except 2 and 9.
		int layer = ~(1 << 2 | 1 << 9);
		
		if(gameOngoing == true)
		{
			multiTouch = false;
			
			touchRayHit = false;
			
			//store last touch position so we can deduce a delta
			Vector3 cacheLastTouchPosition = lastTouchPosition;
			
			//touch input
			int index = 0;
			
			foreach(Touch t in Input.touches)
			{
				//check if it hit
				Ray ray = Camera.main.ScreenPointToRay(t.position);
				RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, layer);
				
				foreach(RaycastHit hit in hits)
				{
					// Only the first hit on this object's collider counts per touch; break then
					// moves to the next touch.
					if(hit.collider.Equals(collider))
					{
						switch(t.phase)
						{
							case TouchPhase.Began:
								// Touch positions are projected 10 units from the camera, matching
								// the depth CursorBehaviour uses.
								lastTouchPosition = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 10));
								click = true;
								
								touchRayHit = true;
							break;
							case TouchPhase.Moved:
								lastTouchPosition = Camera.main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 10));
								drag = true;
								
								touchRayHit = true;
							break;
							case TouchPhase.Ended:
								release = true;
							break;
						}
						
						touchId = index;
						
						break;
					}
				}
				
				// An ending touch sets releaseByMouse unless a targeted release was already
				// recorded this frame, so lifting a finger elsewhere still reaches
				// HandleClickReleased with targeted false.
				if(t.phase == TouchPhase.Ended)
				{
					if(!release)
					{
						releaseByMouse = true;
					}
				}
				
				// Set whenever at least one touch exists, which makes GetMovementDelta use the
				// touch delta instead of the cursor's.
				multiTouch = true;
				
				index++;
			}
			
			if(drag)
			{
				// Example: previous touch point (1,0,0) and new point (1.5,0,0) give deltaTouch
				// (0.5,0,0); without a touch drag the delta is zero.
				deltaTouch = lastTouchPosition - cacheLastTouchPosition;
			}
			else
			{
				deltaTouch = Vector3.zero;
			}
			
			
			//check if it hit
			Ray selfRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] selfHits = Physics.RaycastAll(selfRay, Mathf.Infinity, layer);
			
			bool selfRayHit = false;
			
			foreach(RaycastHit hit in selfHits)
			{
				if(hit.collider.Equals(collider))
				{
					selfRayHit = true;
				}
			}
			
			//mouse input
			
			
			
			handleSelection = objectSelected || touchRayHit || selfRayHit;
			
			// previouslySelected is only updated in LateUpdate, so enter and exit each fire once
			// per change, not every frame.
			if(handleSelection)
			{
				if(!previouslySelected)
				{
					OnSelectionEnter();
				}
			}
			else
			{
				if(previouslySelected)
				{
					OnSelectionExit();
				}
			}
			
			// Mouse buttons count when the pointer is over the object or a subclass has set
			// objectCollision; drag is true on the press frame too.
			if(Input.GetButton("Click"))
			{
				if(handleSelection || objectCollision)
				{
					drag = true;
				}
			}
			
			if(Input.GetButtonDown("Click"))
			{
				if(handleSelection || objectCollision)
				{
					click = true;
				}
			}
			
			if(Input.GetButtonUp("Click"))
			{
				if(handleSelection||objectCollision)
				{
					release = true;
					
				}
				else
				{
					// Every mouse release off this object still calls HandleClickReleased, with
					// targeted false.
					releaseByMouse = true;
				}
			}
		}
		
		//actual handles
		if(click)
		{
			HandleClickPressed();
		}
		if(drag)
		{
			HandleClick();
		}
		if(release || releaseByMouse)
		{
			// targeted is false whenever an untargeted release occurred, even if a targeted one
			// happened in the same frame.
			HandleClickReleased(!releaseByMouse);
			
		}
		
		// Skipped when no GameController was found earlier.
		if(gameController && gameController.IsGameOver(true))
		{
			OnGameOver();
		}
	}
	
	public virtual void LateUpdate()
	{
		//touch points were re-initialized at the beginning of the update, so don't check here!
		
		previouslySelected = handleSelection;
		
		// Destruction waits until LateUpdate so the rest of the frame still sees this object.
		if(toBeDestroyed)
		{
			Destroy(gameObject);
		}
	}
	
	//COLLISION MANAGEMENT
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(!behaviourActive)
			return;
		
		// Cursor contacts only count as selection when useColliderInput is enabled.
		if(other.gameObject.tag == "Cursor")
		{
			if(useColliderInput == true)
			{
				objectSelected = true;
			}
		}
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if(!behaviourActive)
			return;
		
		if(other.gameObject.tag == "Cursor")
		{
			if(useColliderInput == true)
			{
				objectSelected = false;
			}
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		if(!behaviourActive)
			return;
		
		if(collision.gameObject.tag == "Cursor")
		{
			if(useColliderInput == true)
			{
				objectSelected = true;
			}
		}
	}
	
	public virtual void OnCollisionExit(Collision collision)
	{
		if(!behaviourActive)
			return;
		
		if(collision.gameObject.tag == "Cursor")
		{
			if(useColliderInput == true)
			{
				objectSelected = false;
			}
		}
	}
	
	//Input management
	
	public virtual void HandleClick()
	{
		
	}
	
	public virtual void HandleClickPressed()
	{
		
	}
	
	public virtual void HandleClickReleased(bool targeted = true)
	{
		
	}
	
	//Determine signal for Cursor
	public virtual void OnSelectionEnter()
	{
		if(!behaviourActive)
			return;
		
		cursor.AddToSelection(this);
	}
	
	public virtual void OnSelectionExit()
	{
		if(!behaviourActive)
			return;
		
		if(cursor)
			cursor.RemoveFromSelection(this);
	}
	
	//Deselect when it is disabled (can happen when the game is unloaded)
	public virtual void OnDisable()
	{
		if(!behaviourActive)
			return;
		
		OnSelectionExit();
	}
	
	//High score
	public virtual void AddScore(int score, int playerID = 0)
	{
		scoreManager.AddScore(score, playerID);
	}
	
	//timer
	public virtual float GetGameTimeRemaining()
	{
		return timer.GetGameTimeRemaining();
	}
	
	public virtual float GetGameTime()
	{
		return timer.GetGameTime();
	}
	
	public virtual float GetGameProgress()
	{
		return timer.GetGameProgress();
	}
	
	//Destruction of GameObject
	public virtual void DestroyGameBehaviour()
	{
		toBeDestroyed = true;
	}
	
	public virtual Vector3 GetMovementDelta()
	{
		if(multiTouch)
		{
			return deltaTouch;
		}
		else
		{
			return cursor.GetDelta();
		}
	}
	
	//Determine wheter the object is selected
	public virtual bool IsSelected()
	{
		// Also true while objectSelected is set, even before Update has combined it into
		// handleSelection.
		return (objectSelected || handleSelection);
	}
	
	public virtual bool IsColliding()
	{
		return objectCollision;
	}
	
	//EVENTS
	
	public virtual void OnGameOver()
	{
		
	}
	
	//ACTIVATE
	public virtual void Activate()
	{
		behaviourActive = true;
	}
	
	public virtual void Deactivate()
	{
		// Set first; OnSelectionExit would now return early, so removal goes to the cursor
		// directly below.
		behaviourActive = false;
		//make sure it is not registered anymore..
		if(cursor)
			cursor.RemoveFromSelection(this);
	}
	
	public virtual bool IsActive()
	{
		return behaviourActive;
	}
}
