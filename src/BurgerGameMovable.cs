using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class representing a movable game object in the Burger Cooking Game.
/// </summary>
public class BurgerGameMovable : GenericGameBehaviour {
	public AudioClip moveToPlateSound;
	public float moveToPlateVolume=1.0f;
	public AudioClip moveToTrashSound;
	public float moveToTrashVolume=1.0f;
	public bool canBePickedUp=true;
	public bool pickedUp;
	public bool snapToCursor;
	public bool canBeMovedToGrill;
	public bool canBeMovedToPlate=true;
	public bool leftStartingPosition;
	public bool onTrash;
	protected Vector3 originalPosition;
	protected Vector3 dockingPosition;
	protected int inDockingArea;
	public List<Transform> activeDockingAreas;
	protected BurgerGamePlate lastActivePlate;
	protected BurgerGameGrill lastFoundGrill;
	protected BurgerGameGrill previousActiveGrill;
	protected int fingerId;
	protected AudioController audioController;
	
	public override void Start () {
		base.Start();

		// Automatically find a parent for the object
		if(transform.parent==null){
			Transform parent=GameObject.FindGameObjectWithTag("Root").transform;
			transform.parent=parent;
		}

		Initialize();
		
		audioController=ESUtilities.GetObjectOfType<AudioController>();
	}

	// Put here all the code that should be executed when the level (re)starts
	public override void Initialize(){
		base.Initialize();
		originalPosition=transform.localPosition;
		
		if(lastFoundGrill){
			lastFoundGrill.occupied=false;
			lastFoundGrill=null;	
		}
		
		if(previousActiveGrill){
			previousActiveGrill.occupied=false;
			previousActiveGrill=null;	
		}
		
		leftStartingPosition=false;
		pickedUp=false;
		canBePickedUp=true;
		snapToCursor=false;
		onTrash=false;
		lastActivePlate=null;
		inDockingArea=0;
		fingerId=-1;
		activeDockingAreas.Clear();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	
		Vector3 worldPos = cursor.GetWorldPosition();
		
		// See if the finger that originally selected this object is still there
		bool isOriginalFingerThere=false;
		foreach(Touch touch in Input.touches){
			
			if(touch.fingerId==fingerId){
				
				isOriginalFingerThere=true;
				
				if(touch.phase==TouchPhase.Moved || touch.phase==TouchPhase.Stationary){
					
					// A depth of 10 places the touch point 10 units in front of the camera; the
					// same depth is used wherever a touch becomes a world position.
					Vector3 newPos=Camera.main.ScreenToWorldPoint (new Vector3(touch.position.x,touch.position.y,10));
					
					worldPos=newPos;
				}
				
				if(touch.phase==TouchPhase.Ended){
					
					HandleStopTracking();
				}
				
				
			}
		}
		
		// Starts a drag only on the frame the touch begins and hits this object, so a finger
		// sliding onto it does not pick it up.
		if(Input.touches.Length>0 && touchId>=0 && touchId<Input.touches.Length && touchRayHit && touchId!=-1 && Input.touches[touchId].phase==TouchPhase.Began){
			HandleStartTracking();
			isOriginalFingerThere=true;
		}
		
		// When the tracked finger is gone, the drag is dropped on mobile so the object does not
		// stay stuck to a lifted finger.
		if(!isOriginalFingerThere){
			fingerId =-1;
		
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				if(snapToCursor){
					
					HandleStopTracking();
				}
			}
		}
	
		if (snapToCursor)
		{
			// The object floats 0.5 units above its resting height while dragged, following the
			// cursor or finger only in x and z.
			transform.position = new Vector3(worldPos.x, originalPosition.y + 0.5f, worldPos.z);
		}
	}
	
	/**
	 * <summary>
	 * Checks if this object can be picked up.
	 * </summary>
	 * <returns>True if it can be picked up, false otherwise.</returns>
	 */
	public virtual bool CanBePickedUp(){
		return canBePickedUp;
	}
	
	/**
	 * <summary>
	 * Checks if this object is currently picked up by the player.
	 * </summary>
	 * <returns>True if the object is picked up, false otherwise.</returns>
	 */
	public virtual bool IsPickedUp(){
		return pickedUp;	
	}

	/**
	 * <summary>
	 * Code to execute when the click has started.
	 * </summary>
	 */
	public override void HandleClickPressed(){
		base.HandleClickPressed();
	
		// On Windows the mouse click starts and ends the drag; on touch platforms the touch phases
		// in Update do it instead.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
			HandleStartTracking();
		}
		
	}

	/**
	 * <summary>
	 * Code to execute when the click has been released.
	 * </summary>
	 */
	public override void HandleClickReleased(bool targeted){
		base.HandleClickReleased(targeted);
		
		
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
			HandleStopTracking();
		}
		
		
	}
	
	public virtual void HandleStartTracking(){
		
		if(canBePickedUp){
			snapToCursor=true;
		}
		
		if(multiTouch){
			fingerId=Input.touches[touchId].fingerId;
		}
		
	}
	
	public virtual void HandleStopTracking(){
		
		int currentFingerId=-1;
		if(touchId >=0 && touchId < Input.touches.Length){
			currentFingerId=Input.touches[touchId].fingerId;
		}
		
	
		// Only the finger that started the drag may end it; fingerId -1 means no finger was
		// recorded, as with a mouse.
		if(currentFingerId==fingerId || fingerId==-1){
			
			if(snapToCursor){
				snapToCursor=false;
				
				// With no docking area under it, the object returns to where it was last placed.
				if(inDockingArea>0){
					
					// A plate met on an earlier drop no longer counts.
					lastActivePlate=null;
					
					// Picks the nearest overlapping area by squared distance, which orders the
					// same as true distance without a square root.
					float closestDistance=Mathf.Infinity;
					
					foreach(Transform dockingArea in activeDockingAreas){
						float distance=0;
						
						distance=(dockingArea.position-transform.position).sqrMagnitude;
						
						if(distance < closestDistance){
							closestDistance=distance;
							
							dockingPosition=dockingArea.position;
						
							if(dockingArea.tag=="Target"){
								lastActivePlate=dockingArea.gameObject.GetComponentInChildren<BurgerGamePlate>();
							}else if(dockingArea.tag=="AlternativeTarget"){
								BurgerGameGrill grill=dockingArea.gameObject.GetComponentInChildren<BurgerGameGrill>();
								// The closest grill is the target even when occupied, so the
								// object never docks on one grill while taking another.
								lastFoundGrill=grill;
							}
						}
						
					}
					
					// A plate wins over a grill whenever any plate was seen during the scan, even
					// if a grill was closer.
					if(lastActivePlate){ 
						HandleMovedToPlate();
					}else if(lastFoundGrill){
						
						// Frees the grill the object stood on before, so moving between grills
						// leaves only the new one occupied.
						if(previousActiveGrill){
							previousActiveGrill.occupied=false;
						}
						
						if(lastFoundGrill.occupied==false){
							lastFoundGrill.occupied=true;
							previousActiveGrill=lastFoundGrill;
							Dock ();
							HandleMoveToGrill();
						}else{
							// The chosen grill is taken, so the object goes back to its previous
							// spot and keeps the grill it stood on, if any.
							transform.localPosition=originalPosition;
							lastFoundGrill=previousActiveGrill;
							if(previousActiveGrill){
								previousActiveGrill.occupied=true;
							}
						}
					}
					
					
				}else{
					
					transform.localPosition=originalPosition;
					
					
				}
				// Trash is checked after docking, so an object dropped over both a target and the
				// trash is still trashed.
				if(onTrash == true){
					HandleTrash();
				}
			}
		}		
	}
	
	
	public override void OnTriggerEnter(Collider other){
		base.OnTriggerEnter(other);
		
		// Objects that can no longer be picked up, such as items already on a plate, ignore
		// docking areas and the trash.
		if(canBePickedUp){
			if(canBeMovedToPlate && other.tag=="Target"){
				inDockingArea++;
				activeDockingAreas.Add(other.transform);
			}else if(canBeMovedToGrill && other.tag=="AlternativeTarget"){
				BurgerGameGrill grill=other.GetComponent<BurgerGameGrill>();
				
				// Only free grills count as docking areas; on exit a grill is uncounted if it
				// was counted, even when it has been occupied since.
				if(grill && grill.occupied==false){
					inDockingArea++;
					activeDockingAreas.Add(other.transform);
				}
				
			}else if(other.tag=="Reset"){
				onTrash=true;
			}
		}
	
	}
	
	/**
	 * <summary>
	 * Code to execute when object is moved to plate, should be overriden by subclasses.
	 * </summary>
	 */
	public virtual void HandleMovedToPlate(){
		Dock();
		canBePickedUp=false;
		canBeMovedToGrill=false;
		snapToCursor=false;
		
		if(previousActiveGrill && previousActiveGrill.occupied){
			previousActiveGrill.occupied=false;	
		}
		// The grill is left for good, so Initialize on reuse must not free it again.
		previousActiveGrill=null;
		lastFoundGrill=null;
		
		audioController.PlaySound(moveToPlateSound,moveToPlateVolume);
	}
	
	/**
	 * <summary>
	 * Code to execute when object is moved to grill, should be overriden by subclasses.
	 * </summary>
	 */
	public virtual void HandleMoveToGrill(){
		
	}
	
	public override void OnTriggerExit(Collider other){
		base.OnTriggerExit(other);
		
		if(canBePickedUp){
			if(canBeMovedToPlate && other.tag=="Target"){
				inDockingArea--;
				activeDockingAreas.Remove(other.transform);
				
			}else if(canBeMovedToGrill && other.tag=="AlternativeTarget"){
				BurgerGameGrill grill=other.GetComponent<BurgerGameGrill>();
				
				if(grill && activeDockingAreas.Contains(other.transform)){
					
					inDockingArea--;
					activeDockingAreas.Remove(other.transform);
				}
				
			}else if(other.tag=="Reset"){
				onTrash=false;
				
			}
		}
		
	}
	
	public override void Activate(){
		base.Activate();
		gameObject.SetActiveRecursively(true);
	}
	
	public override void Deactivate(){
		base.Deactivate();
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void HandleTrash(){
		
		leftStartingPosition=true;
		if(lastFoundGrill){
			lastFoundGrill.occupied=false;
		}
		// The grill is left for good, so Initialize on reuse must not free it again.
		previousActiveGrill=null;
		lastFoundGrill=null;
		
		audioController.PlaySound(moveToTrashSound,moveToTrashVolume);
	}
	
	public virtual void Dock(){
		// Height stays at the resting height so the object does not keep the 0.5 lift it had while
		// dragged.
		transform.position = new Vector3(dockingPosition.x,originalPosition.y,dockingPosition.z );
		// The docked spot becomes the new return position, so a later failed drop lands here
		// instead of the first spawn point.
		originalPosition=transform.localPosition;
		leftStartingPosition=true;
		
	}
	

}
