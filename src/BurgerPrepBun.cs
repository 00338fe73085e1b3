/*
 * Cuts a bun by a back-and-forth sawing gesture. A click opens a timed window in which finger
 * moves or mouse deltas feed a direction averager. Each time the averaged direction turns back
 * against the last counted one, a saw motion is recorded. Enough motions swap the whole bun for
 * its parts and let banking add two buns.
 */
using UnityEngine;

/// <summary>
/// Class representing the bun ingredient for the Burger Cooking minigame.
/// </summary>
public class BurgerPrepBun : BurgerPrepIngredient {
		
	public Transform[] burgerParts;
	protected VectorAverager directionAverager;
	public float totalTimeDirectionAveragerEnabled=1.0f;
	protected float timeDirectionAveragerEnabled;
	protected Vector3 lastRegisteredDirection;
	public int requiredNumberOfSawMotions=10;
	
	// used for keeping track of input
	protected int fingerId;
	protected Vector3 previousFingerPos;

	protected int currentNumberOfSawMotions;
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		
		directionAverager=new VectorAverager(0.3f,true);
		
		Initialize();
	}
	
	
	public override void Initialize(){
		
		// Starting at the full duration keeps the sawing window closed until the first click
		// resets it.
		timeDirectionAveragerEnabled=totalTimeDirectionAveragerEnabled;
		lastRegisteredDirection = Vector3.forward;
		
		fingerId=-1;
		
		currentNumberOfSawMotions=0;

		
		foreach(Transform burgetPart in burgerParts){
			burgetPart.renderer.enabled=false;
		}
		
		renderer.enabled=true;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		directionAverager.Update();
		
		timeDirectionAveragerEnabled+=Time.deltaTime;
		
		// With the default 1.0, sawing is read for one second after each click.
		if(timeDirectionAveragerEnabled<= totalTimeDirectionAveragerEnabled){
			if(directionAverager.IsEnabled()==false){
				directionAverager.Enable();
				
				
			}
			
			bool isOriginalFingerThere=false;
			
			foreach(Touch touch in Input.touches){
					
				if(touch.fingerId==fingerId){

					isOriginalFingerThere=true;
					
					if(touch.phase==TouchPhase.Moved ){
						
						// Screen points become world points at depth 10, the same as the start
						// point taken in HandleClick, so the deltas compare.
						Vector3 newPos=Camera.main.ScreenToWorldPoint (new Vector3(touch.position.x,touch.position.y,10));
						
						Vector3 delta=newPos-previousFingerPos;
						
						
						directionAverager.AddVector(delta);
						previousFingerPos=newPos;
					}
				}
			}
			
			if(!isOriginalFingerThere){
				fingerId =-1;
			}
			
			if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
				directionAverager.AddVector(cursor.GetDelta());
			}	
			
			float dotProduct = Vector3.Dot(directionAverager.GetAverage().normalized,lastRegisteredDirection);
			// A dot below -0.5 means the average points more than 120 degrees away from the last
			// counted direction. After a forward stroke (0,0,1), a backward average (0,0,-1) gives
			// -1 and counts. A zero average normalizes to zero and never counts.
			if(dotProduct < -0.5f){
				HandleSawMotion();
				lastRegisteredDirection=directionAverager.GetAverage().normalized;
			}
		}else{
			if(directionAverager.IsEnabled()==true){
				directionAverager.Disable();
			}
		}
	}
	
	public override void HandleClick(){
		base.HandleClick();
		timeDirectionAveragerEnabled=0.0f;
		
		if(fingerId ==-1 && touchId!=-1 ){
			fingerId=Input.touches[touchId].fingerId;
			previousFingerPos=Camera.main.ScreenToWorldPoint (new Vector3(Input.touches[touchId].position.x,Input.touches[touchId].position.y,10));
		}
				
		
	}
	
	public override void HandleClickPressed(){
		// Each press also counts as a saw motion, without the base press handling.
		HandleSawMotion();
		
	}
	
	public override void AddIngredientToBank() {
		base.AddIngredientToBank();
	
		if (currentNumberOfSawMotions >= requiredNumberOfSawMotions) {
			BurgerCookingGame.bunsPrepared +=2;
		}
	}
	
	public void HandleSawMotion(){
	
		currentNumberOfSawMotions++;
		
		if(currentNumberOfSawMotions>=requiredNumberOfSawMotions){
			
			foreach(Transform burgetPart in burgerParts){
				burgetPart.renderer.enabled=true;
			}
		
			renderer.enabled=false;
			audioController.PlaySound(onIngredientDoneSound,onIngredientDoneVolume);
		}else{
			audioController.PlaySound(onIngredientHitSound,onIngredientHitVolume);
		}
	}
	
	
}
