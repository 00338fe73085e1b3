/*
 * Lets the player drag a sauce dispenser over plates and, on release, stack one spawned sauce
 * ingredient on the nearest plate beneath it. The trigger handlers keep a count and a list of
 * overlapping 'Target' plates, which the release handler reads before handing on to the base
 * release.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class representing a sauce dispenser that adds sauce ingredients to plates.
/// </summary>
public class BurgerGameSauceDispenser :BurgerGameMovable{
	public WaveSpawnerCache cache;
	public BurgerGameIngredient prefab;
	public AudioClip dispenseSauceSound;
	public float dispenseSauceVolume=1.0f;
	
	protected BurgerGamePlate currentlySelectedPlate;
	protected int overTargetPlate;
	protected List<BurgerGamePlate> currentlyActivePlates;
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		// With both off, the base class never counts plates or grills as docking areas, so letting
		// go returns the dispenser to its original position instead of docking it.
		canBeMovedToGrill=false;
		canBeMovedToPlate=false;
		overTargetPlate=0;
		currentlyActivePlates=new List<BurgerGamePlate>();
	}
	
	// Update is called once per frame
	public override void Update () {
		
		base.Update();
		
	}

	public override void HandleClickReleased(bool targeted){
		// Checked before the base call, whose release handling can clear snapToCursor.
		if(overTargetPlate>0 && snapToCursor && currentlySelectedPlate){
			
			BurgerGameIngredient ingredient= cache.Spawn(prefab,Vector3.zero) as BurgerGameIngredient;
			ingredient.canBePickedUp=false;
			ingredient.snapToCursor=false;
			
			float closestDistance=Mathf.Infinity;
			foreach(BurgerGamePlate plate in currentlyActivePlates){
			
				float distance=0;
					
				distance=(plate.transform.position - transform.position).sqrMagnitude;
				// Squared distances keep the same order as distances; plates at 4 and 1 pick the
				// second.
				if(distance < closestDistance){
					closestDistance=distance;
					currentlySelectedPlate=plate;
				}
			}
			currentlySelectedPlate.AddIngredient(ingredient);
			
			audioController.PlaySound(dispenseSauceSound,dispenseSauceVolume);
		}

		base.HandleClickReleased(targeted);
	}
	
	public override void OnTriggerEnter(Collider other){
		base.OnTriggerEnter(other);
		
		if(other.tag=="Target"){
			
			overTargetPlate++;
			currentlySelectedPlate= other.gameObject.GetComponent<BurgerGamePlate>();
			currentlyActivePlates.Add(other.gameObject.GetComponent<BurgerGamePlate>());
		}
		
	}
	
	public override void OnTriggerExit(Collider other){
		base.OnTriggerExit(other);
	
		if(other.tag=="Target"){
			overTargetPlate--;
			
			currentlyActivePlates.Remove(other.gameObject.GetComponent<BurgerGamePlate>());
		}
		
	}
	
	
	
}
