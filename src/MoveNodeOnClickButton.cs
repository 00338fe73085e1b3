/*
 * A button that slides nodeToMove by distanceToMove over timeToMove seconds. While idle, Update
 * keeps the start and end points tracking the node's current position. Activation starts a move
 * only when the static moveEnabled lock is free. Each frame eases the node along. On arrival,
 * OnArrive snaps it to the end, frees the lock and, if savePosition is set, stores the main menu
 * node's position. Subclasses override OnArrive and CalculateBeginAndEnd.
 */
using UnityEngine;

public class MoveNodeOnClickButton : ButtonBehaviour 
{
	public float timeToMove = 1.0f;
	public Vector3 distanceToMove;
	public Transform nodeToMove;
	
	public bool savePosition = true;
	
	protected bool moving = false;
	protected Vector3 startingPoint;
	protected Vector3 endPoint;
	protected float time = 0;
	protected MenuMainNodeBehaviour mainMenuNodeBehaviour;
	
	/// <summary>
	/// Shared by every instance of this class and its subclasses; it is separate from the
	/// same-named field in MoveNodeOnClickTextButtonBehaviour.
	/// </summary>
	protected static bool moveEnabled = true; //static, only one can move at a time
	
	protected override void Awake()
	{
		base.Awake();
		
		CalculateBeginAndEnd();
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Searches active objects only when savePosition is false; OnArrive only uses this
		// reference when savePosition is true.
		mainMenuNodeBehaviour = ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(activeOnly: !savePosition);
	}
	
	override public void Update()
	{
		base.Update();
		
		if(moving)
		{
			time += Time.deltaTime;
			float percent = MathHelper.Smootherstep(0, 1, time/timeToMove);
			nodeToMove.transform.position = Vector3.Lerp(startingPoint, endPoint, percent);
		
			if(time >= timeToMove)
			{
				OnArrive();
			}
		}
		else
		{
			// Recomputed each idle frame so a move starts from wherever the node currently is.
			startingPoint = nodeToMove.transform.position;
			endPoint = startingPoint + distanceToMove;  //allow for dynamic positions
		}
	}
	
	public override void OnButtonActivate()
	{
		base.OnButtonActivate();
		
		if(moving == false && moveEnabled)
		{
			moveEnabled = false;
			moving = true;
		}
	}
	
	public virtual void OnArrive()
	{
		if(savePosition)
		{
			mainMenuNodeBehaviour.SavePosition();
		}
	
		// Snapping to endPoint removes the shortfall of the last eased frame before the lock is
		// released.
		nodeToMove.transform.position = endPoint;
		time = 0;
		moving = false;
		moveEnabled = true;
	}
	
	//Calculate the begin and end position. Good when the object is not completely centered in the options menu.
	protected virtual void CalculateBeginAndEnd()
	{
		float wantedAspectRatio = 0.75f;
		float currentAspectRatio = Camera.main.aspect;
		
		float aspectRatioScaleValue = currentAspectRatio * wantedAspectRatio;
		// The aspect value is replaced by 1, so the Scale below leaves distanceToMove unchanged.
		aspectRatioScaleValue = 1;
		
		Vector3 aspectRatioScale = Vector3.one;
		aspectRatioScale.x *= aspectRatioScaleValue;
		
		distanceToMove.Scale(aspectRatioScale);
		
		startingPoint = nodeToMove.transform.position;
		endPoint = startingPoint + distanceToMove;  //allow for dynamic positions
	}
	
	public override void PlayOnButtonActivateSound()
	{
		// The activation sound is skipped while the node is already moving.
		if(moving == false)
		{
			base.PlayOnButtonActivateSound();
		}
	}
}
