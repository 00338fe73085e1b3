/*
 * Flattens a burger patty by repeated presses. Each press grows the scale toward targetScale and
 * swaps between ball, middle and flat models, and banking counts a burger only once enough presses
 * were taken.
 */
using UnityEngine;

/// <summary>
/// Class representing a minigame in which the player can prepare burgers.
/// </summary>
public class BurgerPrepBurger : BurgerPrepIngredient {

	public Transform burgerBall;
	public Transform burgerMid;
	public Transform burgerFlat;
	public float targetScale=2.0f;
	public int numberOfHitsNeeded;


	protected Vector3 originalSize;
	protected Vector3 targetSize;
	protected float scaleFactor;

	protected int numberOfHitsTaken;
	
	
	// Use this for initialization
	public override void Start () {
		originalSize=transform.localScale;
		targetSize=originalSize * targetScale;
		base.Start();
		
		burgerBall.renderer.enabled=true;
		burgerMid.renderer.enabled=false;
		burgerFlat.renderer.enabled=false;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
	
	public override void Initialize(){
		
		base.Initialize();
		
		scaleFactor=0.0f;
		numberOfHitsTaken=0;
		
		burgerBall.renderer.enabled=true;
		burgerMid.renderer.enabled=false;
		burgerFlat.renderer.enabled=false;
		
		
		// Scaling waits until Start has captured the original size.
		if(originalSize!=Vector3.zero){
			transform.localScale=Vector3.Lerp(originalSize,targetSize,scaleFactor);
		}
		
	}
	
	public override void HandleClickPressed(){
		
		numberOfHitsTaken++;
		// With 4 hits needed, target scale 2 and size 1, two presses give factor 0.5 and size 1.5;
		// Lerp clamps, so later presses stay at the target size.
		scaleFactor+=(1.0f/numberOfHitsNeeded);
		
		
		transform.localScale=Vector3.Lerp(originalSize,targetSize,scaleFactor);
		
		burgerBall.renderer.enabled=false;
		burgerMid.renderer.enabled=false;
		burgerFlat.renderer.enabled=false;
		// Only the first press shows the middle model; every later one shows the flat model and
		// plays the done sound.
		if(numberOfHitsTaken==1){
			burgerMid.renderer.enabled=true;
			audioController.PlaySound(onIngredientHitSound,onIngredientHitVolume);
		}else{
			burgerFlat.renderer.enabled=true;
			audioController.PlaySound(onIngredientDoneSound,onIngredientDoneVolume);
		}
	}

	public override void AddIngredientToBank() {
		base.AddIngredientToBank();
		if (numberOfHitsTaken >= numberOfHitsNeeded) {
			BurgerCookingGame.burgersPrepared++;
		}
	}
}
