/*
 * Grillable patty whose cook state advances while it rests on a grill and is not held, switching
 * textures and playing sounds as it goes. Trigger enter and exit count the grill colliders it
 * overlaps, Update turns that count into cooking time, and Initialize resets it to raw.
 */
using static ESUtilities;
using UnityEngine;

public class BurgerGameBurger : BurgerGameIngredient
{	
	public Transform textureRaw;
	public Transform textureCooked;
	public Transform textureBurned;
	
	public AudioClip onBurgerPlaceSound;
	public float onBurgerPlaceVolume = 1;
	public AudioClip onBurgerDoneSound;
	public float onBurgerDoneVolume = 1;
	
	/// <summary>
	/// Number of grill triggers the patty is inside, counted only while canBeMovedToGrill is true.
	/// </summary>
	protected int onGrill;
	protected float currentTimeOnGrill;
	public float timeDone = 5;
	public float timeBurned = 10;

	public override void Start ()
	{
		base.Start();
		
		Initialize();
	}
	
	public override void Initialize() {
		base.Initialize ();
		
		onGrill = 0;
		currentTimeOnGrill = 0;
		canBeMovedToGrill = true;
		cookState = CookState.Raw;
		
		UpdateTexture();
	}
	
	public void UpdateTexture() {
		textureRaw.renderer.enabled = false;
		textureCooked.renderer.enabled = false;
		textureBurned.renderer.enabled = false;
		
		// NoCookingNeeded shows none of the three textures.
		if(cookState == CookState.Raw) {
			textureRaw.renderer.enabled = true;
		}
		if(cookState == CookState.Cooked) {
			textureCooked.renderer.enabled = true;
		}
		if(cookState == CookState.Burned) {
			textureBurned.renderer.enabled = true;
		}
	}
	
	public override void Update ()
	{
		base.Update();
		
		// Time adds up across separate grill visits, and only Initialize resets it. With timeDone
		// 5 and timeBurned 10, the patty cooks at 5 s and burns at 15 s.
		if(onGrill > 0 && !snapToCursor) {
			currentTimeOnGrill += Time.deltaTime;
			
			if(currentTimeOnGrill >= timeDone && cookState == CookState.Raw) {
				cookState = CookState.Cooked;
				UpdateTexture();
				audioController.PlaySound(onBurgerDoneSound, onBurgerDoneVolume);
			}
			
			if(currentTimeOnGrill >= timeDone + timeBurned && cookState == CookState.Cooked) {
				cookState = CookState.Burned;
				UpdateTexture();
			}
		}
	}
	
	public override void HandleMoveToGrill ()
	{
		base.HandleMoveToGrill ();
		
		audioController.PlaySound(onBurgerPlaceSound, onBurgerPlaceVolume);
	}

	public override void OnTriggerEnter (Collider other)
	{
		base.OnTriggerEnter (other);
		 
		
		if(other.tag == "AlternativeTarget" && canBeMovedToGrill) {
			onGrill++;
		}
	}
	
	public override void OnTriggerExit (Collider other)
	{
		base.OnTriggerExit (other);
		
		if(other.tag == "AlternativeTarget" && canBeMovedToGrill) {
			onGrill--;
		}
	}
}
