/*
 * Models a burger patty with two sides that cook separately. Each frame a downward ray decides
 * whether the burger sits on the grill, and while it does, the side facing down gains readyness.
 * Readyness is mapped to a BurgerState per side, and each state change plays a sound, spawns
 * particles and refreshes the shown textures. A short press and release flips the burger by
 * swapping currentSide and otherSide, and a longer or wider press drags it within the playable
 * area.
 */
using UnityEngine;

public class BurgerBehaviour : GenericGameBehaviour
{
	public enum BurgerState
	{
		Raw,
		Rare,
		Medium,
		WellDone,
		Burned,
	}

	/// <summary>
	/// Per-side cooking record: readyness runs from 0 to 1 and state is derived from it by
	/// UpdateState.
	/// </summary>
	private class BurgerSide
	{
		public BurgerState state;
		public float readyness;
	}

	public float hueStart = 0.0f;
	public float hueEnd = 15.0f;
	public float saturationStart = 0.7f;
	public float saturationEnd = 0.9f;
	public float valueStart = 0.9f;
	public float valueEnd = 0.15f;
	/// <summary>
	/// Readyness bands tested in order rare, medium, well done; at or above percentageWellDoneMax
	/// the side counts as Burned, and below the rare band it keeps its state, Raw for a new side.
	/// </summary>
	public float percentageRareMin = 0.33f;
	public float percentageRareMax = 0.5f;
	public float percentageMediumMin = 0.5f;
	public float percentageMediumMax = 0.66f;
	public float percentageWellDoneMin = 0.66f;
	public float percentageWellDoneMax = 0.99f;
	public bool dragging = false;
	/// <summary>
	/// Seconds of grill contact that take one side from 0 to 1 readyness.
	/// </summary>
	public float timeToFullyCook = 30f;
	/// <summary>
	/// A press becomes a drag once it lasts longer than timeForClick or moves farther than
	/// distanceForDrag.
	/// </summary>
	public float timeForClick = 0.2f;
	public float distanceForDrag = 0.1f;
	
	private float clickStarted;
	private Vector3 clickPoint = new Vector3();
	private CursorBehaviour mouse;
	
	public Transform[] topTextures;
	public Transform[] bottomTextures;
	
	public Transform burgerStateChangeParticleSystem;
	
	private Transform playableArea;
	
	public AudioClip burgerDropSound;
	public float burgerDropVolume = 1;
	public AudioClip burgerFlipSound;
	public float burgerFlipVolume = 1;
	public AudioClip burgerPlateSound;
	public float burgerPlateVolume = 1;
	public AudioClip burgerCookSound;
	public float burgerCookVolume = 1;
	public AudioClip burgerTrashSound;
	public float burgerTrashVolume = 1;

	private BurgerSide top;
	private BurgerSide bottom;
	/// <summary>
	/// currentSide is the face shown on top, and otherSide faces the grill and is the one that
	/// cooks.
	/// </summary>
	private BurgerSide currentSide;
	private BurgerSide otherSide;
	
	private bool cooking;
	private bool dragLogicEnabled;
	private Vector3 collisionSolver;
	
	private Vector3 mouseOffset;
	
	private GUIText gui; //FOR DEBUGGING PURPOSES ONLY!

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		GameObject mouseObj = GameObject.FindGameObjectWithTag("Cursor");
        mouse = mouseObj.GetComponent<CursorBehaviour>();
		gui = GetComponentInChildren<GUIText>();
		top = new BurgerSide();
		bottom = new BurgerSide();
		currentSide = top;
		otherSide = bottom;
		cooking = false;
		mouseOffset = Vector3.zero;
		
		GameObject area = GameObject.FindGameObjectWithTag("Area");
		if(area == null)
		{
			Debug.LogError("Cannot find gameobject with the tag: \"Area\"!");
		}
		else
		{
			playableArea = area.transform;
		}
		
		UpdateTexture();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update ()
	{
		base.Update();


		bool touchEnded = false;

		// Only the touch at touchId is read, and only when the index test against the current
		// touch count passes.
		if (MathHelper.Between(touchId, 0, Input.touchCount))
		{
			Touch right = Input.touches[touchId];
			if(right.phase == TouchPhase.Began || right.phase == TouchPhase.Moved)
			{
				lastTouchPosition = Camera.main.ScreenToWorldPoint(new Vector3(right.position.x, right.position.y, 10));
			}
			if(right.phase == TouchPhase.Ended)
			{
				touchEnded = true;
			}
		}
		
		if(dragLogicEnabled)
		{
			float timeSince = Time.time - clickStarted;
			float distance = (mouse.transform.position - clickPoint).sqrMagnitude;
			// Squared distances are compared to avoid a square root, so distanceForDrag 0.1 is
			// tested as 0.01.
			if(timeSince > timeForClick || distance > distanceForDrag * distanceForDrag)
			{
				dragging = true;
				if (multiTouch)
				{
					transform.position = lastTouchPosition;
				}
				else
				{
					transform.position = mouse.GetWorldPosition() + mouseOffset;
				}
				// Every dragged position is clamped to the playable area so the burger can't leave
				// it.
				transform.position = MathHelper.ClampInArea(transform.position, playableArea);
			}
			else
			{
				dragging = false;
			}
		}
		
		if(Input.GetButtonUp("Click") || touchEnded)
		{
			dragLogicEnabled = false;
			float timeSince = Time.time - clickStarted;
			float distance = (mouse.transform.position - clickPoint).sqrMagnitude;
			// A release counts as a click, and flips the burger, only if both the time and
			// distance limits are still met; otherwise it just ends the drag.
			if(timeSince < timeForClick && distance < distanceForDrag * distanceForDrag)
			{
				Flip();
			}
			dragging = false;
		}
		
		// Cooking runs before the state updates, so a band crossed this frame is reflected in the
		// state and textures in the same frame.
		UpdateCooking();
		UpdateState(currentSide);
		UpdateState(otherSide);
	}
	
	/// <summary>
	/// Updates the cooking.
	/// </summary>
	private void UpdateCooking()
	{
		RaycastHit hitInfo;
        Vector3 end = new Vector3(0, -1, 0);
        // The ray starts 10 units above the burger and points straight down, so it hits whatever
        // lies under it.
        Vector3 position = new Vector3(0, 10, 0);
        Debug.DrawRay(transform.position + position, end);
        Ray ray = new Ray(transform.position + position, end);
        // The inverted mask lets the ray hit every layer except 2 and 8.
        int maskForCooking = (1 << 2) + (1 << 8);
        maskForCooking = ~maskForCooking;
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, maskForCooking))
        {
            if (hitInfo.collider.name == "Grill")
            {
                // The drop sound plays only when the burger goes from not cooking to cooking, not
                // on every frame it stays on the grill.
                if (!cooking)
                {
                    cooking = true;
					AudioController ac = ESUtilities.GetObjectOfType<AudioController>();
					ac.PlaySound(burgerDropSound, burgerDropVolume);
                }
            }
            else
            {
            	// Leaving the grill for a collider tagged Target plays the plate sound; leaving
            	// for anything else only stops cooking.
            	if(cooking && hitInfo.collider.tag == "Target")
				{
					AudioController ac = ESUtilities.GetObjectOfType<AudioController>();
					ac.PlaySound(burgerPlateSound, burgerPlateVolume);
				}
                cooking = false;
            }
        }
        if (cooking)
        {
            // With timeToFullyCook 30, each second on the grill adds about 0.033, so the band at
            // 0.33 is reached after about 10 seconds; the clamp keeps readyness at 1 at most.
            otherSide.readyness += Time.deltaTime / timeToFullyCook;
            otherSide.readyness = Mathf.Clamp(otherSide.readyness, 0, 1);
        }
	}
	
	/// <summary>
	/// Updates the debug text.
	/// </summary>
	private void UpdateDebugText()
	{
		if(gui.enabled == true)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
			pos.z = 0;
			// Dividing by the screen size turns pixels into the 0 to 1 screen fractions that
			// GUIText positions use, e.g. pixel (400, 300) on an 800 by 600 screen becomes (0.5,
			// 0.5).
			pos.Scale(new Vector3(1f/Screen.width, 1f/Screen.height, 1));
			gui.transform.position = pos;
			gui.text = string.Empty + Mathf.FloorToInt(currentSide.readyness * 100) + "% (" + currentSide.state + ")";
		}
	}
	
	/// <summary>
	/// Updates the state based on the readyness.
	/// </summary>
	/// <param name='side'>
	/// Side.
	/// </param>
	private void UpdateState(BurgerSide side)
	{
		// Runs each frame for both sides; SetSide ignores unchanged states, so effects fire only
		// on transitions.
		if(MathHelper.Between(side.readyness, percentageRareMin, percentageRareMax))
		{
			SetSide(side, BurgerState.Rare);
		}
		else if(MathHelper.Between(side.readyness, percentageMediumMin, percentageMediumMax))
		{
			SetSide(side, BurgerState.Medium);
		}
		else if(MathHelper.Between(side.readyness, percentageWellDoneMin, percentageWellDoneMax))
		{
			SetSide(side, BurgerState.WellDone);
		}
		else if(side.readyness >= percentageWellDoneMax)
		{
			SetSide(side, BurgerState.Burned);
		}
	}
	
	/// <summary>
	/// Updates the texture based on the state.
	/// </summary>
	public void UpdateTexture()
	{
		foreach(Transform child in topTextures)
		{
			child.renderer.enabled = false;
		}
		foreach(Transform child in bottomTextures)
		{
			child.renderer.enabled = false;
		}

		// The enum value is used as an index, so both texture arrays need one entry per
		// BurgerState, five in all, in the enum's order.
		int idx1 = (int)currentSide.state;
		int idx2 = (int)otherSide.state;
		topTextures[idx1].renderer.enabled = true;
		bottomTextures[idx2].renderer.enabled = true;
	}
	
	/// <summary>
	/// Handles the click pressed logic.
	/// </summary>
	public override void HandleClickPressed()
	{
		// Records when and where the press started so Update can later tell a click from a drag.
		clickStarted = Time.time;
		clickPoint = mouse.GetWorldPosition();

		if (multiTouch)
		{
			// Keeping the offset between burger and pointer stops the burger from jumping so its
			// centre sits under the pointer when the drag begins.
			mouseOffset = transform.position - lastTouchPosition;
		}
		else
		{
			mouseOffset = transform.position - mouse.GetWorldPosition();
		}

		dragLogicEnabled = true;
	}
	
	/// <summary>
	/// Flips this instance state of the sides.
	/// </summary>
	public void Flip()
	{
		AudioController ac = ESUtilities.GetObjectOfType<AudioController>();
        ac.PlaySound(burgerFlipSound, burgerFlipVolume);
        // Swapping both references puts the cooked side on top and the other side on the grill.
        if(currentSide == top)
		{
			currentSide = bottom;
			otherSide = top;
		}
		else
		{
			currentSide = top;
			otherSide = bottom;
		}
		UpdateTexture();
	}
	
	/// <summary>
	/// Determines whether this instance is burger state the specified state.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is burger state the specified state; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='state'>
	/// If set to <c>true</c> state.
	/// </param>
	public bool IsBurgerState(BurgerState state)
	{
		// True only when both sides have reached the given state.
		if(top.state == state && bottom.state == state)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Raises the trigger stay event.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	public void OnTriggerStay(Collider other)
	{
		// A burger resting on the trash trigger is destroyed once the player has released it, not
		// while it is being dragged over it.
		if(other.tag == "AlternativeTarget" && dragging == false)
		{
			Destroy(this.gameObject);
			AudioController ac = ESUtilities.GetObjectOfType<AudioController>();
            ac.PlaySound(burgerTrashSound, burgerTrashVolume);
		}
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	public override void LateUpdate()
	{
		base.LateUpdate();
		// Applies the collisionSolver offset, clamps again to the area and then clears it, so the
		// offset affects only this frame.
		transform.Translate(collisionSolver);
		transform.position = MathHelper.ClampInArea(transform.position, playableArea);
		UpdateDebugText();
		collisionSolver = Vector3.zero;
	}
	
	/// <summary>
	/// Sets the state of the side.
	/// </summary>
	/// <param name='side'>
	/// Burger Side.
	/// </param>
	/// <param name='state'>
	/// Burger State.
	/// </param>
	private void SetSide(BurgerSide side, BurgerState state)
	{
		// Changes only on a real transition, which keeps the sound and particles from repeating
		// each frame.
		if (side.state != state)
		{
			BurgerState previousState = side.state;
			side.state = state;
			OnStateChange(side, previousState, state);
		}
	}
	
	/// <summary>
	/// Raises the state change event.
	/// </summary>
	/// <param name='newState'>
	/// New State.
	/// </param>
	/// <param name='previousState'>
	/// Previous State.
	/// </param>
	private void OnStateChange(BurgerSide side, BurgerState previousState, BurgerState newState)
	{
		AudioController ac = ESUtilities.GetObjectOfType<AudioController>();
		ac.PlaySound(burgerCookSound, burgerCookVolume);	
		if(burgerStateChangeParticleSystem)
		{
			Instantiate(burgerStateChangeParticleSystem, transform.position, transform.rotation);
		}
		else
		{
			Debug.LogError("No particle system found!");
		}
		UpdateTexture();
	}
}
