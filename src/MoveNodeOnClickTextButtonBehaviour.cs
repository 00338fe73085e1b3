/*
 * Performs the same timed slide as MoveNodeOnClickButton, but on a MenuButtonBehaviour, so it also
 * has the press scaling and the label. Arrival is handled inline in Update, not in an overridable
 * method. Its static moveEnabled lock is separate from MoveNodeOnClickButton's, so one button of
 * each kind can move at the same time.
 */
using UnityEngine;

public class MoveNodeOnClickTextButtonBehaviour : MenuButtonBehaviour 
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
	
	protected static bool moveEnabled = true; //static, only one can move at a time
	
	protected override void Start()
	{
		base.Start();
		
		mainMenuNodeBehaviour = ESUtilities.GetObjectOfType<MenuMainNodeBehaviour>(activeOnly: false);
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
				// Snaps to the exact end, frees the lock shared by this class, then optionally
				// saves the main menu node's position.
				nodeToMove.transform.position = endPoint;
				time = 0;
				moving = false;
				moveEnabled = true;
				
				if(savePosition)
				{
					mainMenuNodeBehaviour.SavePosition();
				}
			}
		}
		else
		{
			// Kept in step with the node each idle frame so a move starts from its current
			// position.
			startingPoint = nodeToMove.transform.position;
			endPoint = startingPoint + distanceToMove;  //allow for dynamic positions
		}
	}
	
	public override void OnButtonActivate()
	{
		base.OnButtonActivate();
		
		if(!moving && moveEnabled)
		{
			moveEnabled = false;
			moving = true;
		}
	}
	
	public override void PlayOnButtonActivateSound()
	{
		// The activation sound is suppressed while a move is under way.
		if(!moving)
		{
			base.PlayOnButtonActivateSound();
		}
	}
}
