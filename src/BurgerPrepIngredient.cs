/*
 * Base for ingredients that travel across the prep screen. Each one moves along direction while
 * active and the game is started, and touching a 'Target' banks it through the AddIngredientToBank
 * hook and deactivates it.
 */
using UnityEngine;

/// <summary>
/// Class representing a minigame in which the player prepares ingredients.
/// </summary>
public class BurgerPrepIngredient : GenericGameBehaviour {
	public Vector3 direction;
	
	public AudioClip onIngredientDoneSound;
	public float onIngredientDoneVolume=1.0f;
	public AudioClip onIngredientHitSound;
	public float onIngredientHitVolume=1.0f;
	protected AudioController audioController;
	
	
	public override void Start(){
		base.Start();
		GameObject parent=GameObject.FindGameObjectWithTag("Root");
		if(parent!=null){
			transform.parent=parent.transform;
		}
		
		audioController=ESUtilities.GetObjectOfType<AudioController>();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		if(IsActive() && gameController.gameStarted){
			// Translate moves in the object's local space, at direction units per second.
			transform.Translate (direction * Time.deltaTime);	
		}
	}
	
	public override void OnTriggerEnter(Collider other){
		base.OnTriggerEnter(other);
		
		if(other.tag=="Target"){
			AddIngredientToBank();
			Deactivate();
		}
	}

	public override void Activate(){
		base.Activate();
		gameObject.SetActiveRecursively(true);
	}
	
	public override void Deactivate(){
		base.Deactivate();
		gameObject.SetActiveRecursively(false);
		// Deactivating also re-initializes, so a pooled ingredient comes back reset.
		Initialize();
	}
	
	/// <summary>
	/// Does nothing here; subclasses add to the prepared counts.
	/// </summary>
	public virtual void AddIngredientToBank(){
	}
	
	public virtual void OnIngredientDone(){
		audioController.PlaySound(onIngredientDoneSound,onIngredientDoneVolume);
	}
}
