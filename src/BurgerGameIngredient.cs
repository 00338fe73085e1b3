/*
 * Base for burger pieces. It adds an ingredient type and a cook state to a movable item, and
 * judges readiness and plate placement.
 */
using UnityEngine;

public class BurgerGameIngredient : BurgerGameMovable
{
	
	public enum Ingredient {
		Bun = 0,
		Burger = 1,
		Cheese = 2,
		Lettuce = 3,
		Onion = 4,
		Tomato = 5,
		Mayonaise = 6,
		Ketchup = 7,
		Mustard = 8,
	}
	
	public enum CookState {
		NoCookingNeeded = 0,
		Raw = 1,
		Cooked = 2,
		Burned = 3
	}
	
	public Ingredient ingredient;
	public CookState cookState;
	
	public override void Start ()
	{
		base.Start ();
	}

	public override void Update ()
	{
		base.Update ();
	}
	
	/// <summary>
	/// A piece is ready to serve when it is cooked or needs no cooking; raw or burned pieces fail.
	/// </summary>
	public virtual bool IsDone() {
		return cookState == CookState.Cooked || cookState == CookState.NoCookingNeeded;
	}
	
	public virtual bool NeedsCooking() {
		return cookState == CookState.Raw;
	}
	
	public virtual bool CanBeCooked() {
		return cookState == CookState.Raw;
	}
	
	public override void HandleMovedToPlate ()
	{
		// A full plate sends the piece back to its original local position instead of adding it.
		if(lastActivePlate.MoreIngredientsAllowed()) {
			base.HandleMovedToPlate();
			
			lastActivePlate.AddIngredient(this);
		}
		else {
			this.transform.localPosition = originalPosition;
		}
	}
	
	public override void HandleTrash ()
	{
		base.HandleTrash ();
		
		Deactivate();
	}
}
