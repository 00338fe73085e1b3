/*
 * Chops an onion or tomato. Each press nudges the next part aside by a random offset, and banking
 * adds the chopped part count to the prepared total for its type.
 */
using UnityEngine;

/// <summary>
/// Class representing a minigame in which the player prepares vegetables.
 /// </summary>
public class BurgerPrepVegetable : BurgerPrepIngredient {
	
	public enum VegetableType{Onion,Tomato};
	public VegetableType vegetableType;
	public Transform[] vegetableParts;
	public float totalTimeToChop=0.8f;
	public Vector3 minChopEffectDistance=new Vector3(-0.3f,0.0f,-0.1f);
	public Vector3 maxChopEffectDistance=new Vector3(-0.1f,0.0f, 0.1f);
	
	protected Vector3[] startingPositions;
	protected float currentChoppingTime;
	protected bool choppingStarted; 
	
	protected int totalChops;
	

	
	// Use this for initialization
	public override void Start () {
		base.Start();
		
		startingPositions=new Vector3[vegetableParts.Length];

		for(int i=0;i<vegetableParts.Length;i++){
			startingPositions[i]=vegetableParts[i].localPosition;
		}

	}
	
	public override void Initialize(){
		
		base.Initialize();
		
		currentChoppingTime=0.0f;
		choppingStarted=false;

		totalChops=0;
		
		// startingPositions is only filled in Start, so positions are restored only once started
		// is set.
		if(started){
			for(int i=0;i<vegetableParts.Length;i++){
				vegetableParts[i].localPosition=startingPositions[i];
			}
		}
	}
	
	// Update is called once per frame
	public override void Update () {
	
		base.Update();
		if(choppingStarted){
			currentChoppingTime+=Time.deltaTime;
		}
	}
	
	public override void HandleClickPressed(){
		
		choppingStarted=true;
		
		// N parts take N-1 chops; with 4 parts, presses move parts 0, 1 and 2, and the third sets
		// totalChops to 4 so later presses do nothing. With one part, no press has any effect.
		int numberOfChops=vegetableParts.Length-1;
		
		if(totalChops<numberOfChops){
			
			Vector3 direction=MathHelper.RandomVectorBetween(minChopEffectDistance, maxChopEffectDistance);
			vegetableParts[totalChops].position+=direction;
			totalChops++;
			
			if(totalChops == numberOfChops){
				totalChops= vegetableParts.Length;
				audioController.PlaySound(onIngredientDoneSound,onIngredientDoneVolume);
			}else{
				audioController.PlaySound(onIngredientHitSound,onIngredientHitVolume);
			}
		}
	}

	public override void AddIngredientToBank() {
		base.AddIngredientToBank();
		
		switch (vegetableType) {
		case VegetableType.Onion:
			// Min caps the banked amount at the part count: 4 when fully chopped, 2 after two of
			// three chops.
			BurgerCookingGame.onionsPrepared+=Mathf.Min(totalChops,vegetableParts.Length);
			break;
		case VegetableType.Tomato:
			BurgerCookingGame.tomatosPrepared+=Mathf.Min(totalChops,vegetableParts.Length);
			break;
		default:
			Debug.LogError("Non-supported vegetableType!");
			break;
		}
	}
}
