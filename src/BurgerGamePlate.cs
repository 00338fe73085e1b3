using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class representing a plate where orders should end.
/// </summary>
public class BurgerGamePlate :BurgerGameMovable{
	protected BurgerCookingOrderBehaviour order;
	protected List<BurgerGameIngredient> ingredients;
	protected int currentStackHeight;
	protected int orderCount;
	protected List<BurgerCookingOrderBehaviour> currentlyIntersectingOrders;

    public Vector3 offsetPerStack=new Vector3(0.03f, 0.1f, 0.1f);
	public int maxNumberOfIngredients=8;
    
    
    // Use this for initialization
    public override void Start () {
		base.Start();
		Initialize();
        ingredients = new List<BurgerGameIngredient>();
		currentlyIntersectingOrders=new List<BurgerCookingOrderBehaviour>();
    }
    
    /**
	 * <summary>
	 * Initialize the plate class.
	 * <p>
	 * Sets up the object's initial state.
	 * Note that Start() can not be used, because that method
	 * will not be executed if the object hasn't been previously initialized.
	 * </p>
	 * </summary>
	 */
	public override void Initialize(){
		base.Initialize();
		
		// Plates can only be moved on, since they have to be attached to the counter
		canBeMovedToGrill=canBeMovedToPlate=false;
		
		order=null;
		currentStackHeight=0;
		orderCount=0;
		
		// ingredients is still null on the first call from Start, so there is nothing to release
		// yet.
		if(ingredients!=null){
			foreach(BurgerGameIngredient ingredient in ingredients){
				// Ingredients are moved back to the plate's parent so they are no longer carried
				// with the plate.
				ingredient.transform.parent=transform.parent;
			}
	       	ingredients.Clear();
		}
		
	}
	
	
    // Update is called once per frame
    public override void Update () {
        base.Update();
    }
    
	public virtual void AddIngredient(BurgerGameIngredient ingredient){
		ingredients.Add(ingredient);
    	currentStackHeight++;
		ingredient.transform.parent=transform;
		// Each new ingredient sits one offset higher than the last; the third one lands at 3 times
		// offsetPerStack above the plate.
		ingredient.transform.position=transform.position + offsetPerStack*currentStackHeight;
		// A small random turn of up to 10 degrees either way keeps the stacked layers from lining
		// up exactly.
		ingredient.transform.rotation *= Quaternion.AngleAxis(UnityEngine.Random.Range(-10f,10f), Vector3.up);
    }
	
	public override void HandleClickReleased(bool targeted){
		base.HandleClickReleased(targeted);
		
		bool completedOrderInList=false;
		// The first overlapping order that matches the plate is served, and the plate is emptied
		// for it.
		foreach(BurgerCookingOrderBehaviour orderInList in currentlyIntersectingOrders){
				
			if( CompareOrder(orderInList)){
				orderInList.OrderComplete();
				orderInList.Deactivate();
				ClearPlate();
				completedOrderInList=true;
				break;
			}
		}
		
		// Without a match, only the first overlapping order is told it was denied.
		foreach(BurgerCookingOrderBehaviour orderInList in currentlyIntersectingOrders){
			
			// If it's not completed, it's denied
			if(!completedOrderInList){
			
				orderInList.OrderDenied();
				break;
			}
		}
		
		
	}
	
	
	public override void OnTriggerEnter(Collider other){
		base.OnTriggerEnter(other);
		
		if(other.tag=="Finish"){
			orderCount++;
			order=other.gameObject.GetComponentInChildren<BurgerCookingOrderBehaviour>();
			currentlyIntersectingOrders.Add(order);
		}else if(other.tag=="Reset"){
			onTrash=true;
		}
	}
	
	
	public override void OnTriggerExit(Collider other){
		base.OnTriggerExit(other);
		
		if(other.tag=="Finish"){
			// orderCount and the list of overlapping orders follow the orders with the Finish tag
			// that the plate currently overlaps.
			orderCount--;
			order=other.gameObject.GetComponentInChildren<BurgerCookingOrderBehaviour>();
			currentlyIntersectingOrders.Remove(order);
		}else if(other.tag=="Reset"){
			onTrash=false;
		}
	}	
	
	public virtual void ClearPlate(){
		foreach(BurgerGameIngredient ingredient in ingredients){
			ingredient.transform.parent=transform.parent;
			ingredient.Deactivate();
		}

        currentStackHeight = 0;
		
       	ingredients.Clear();
		// Clearing the overlap list too means orders still under the plate are not counted again
		// until they are re-entered.
		currentlyIntersectingOrders.Clear();
	}
	
	public virtual bool CompareOrder(BurgerCookingOrderBehaviour order){
	
		if(order.MatchesIngredients(ingredients)){
			return true;
		}
		return false;
	}
	
	public override void HandleTrash(){
		base.HandleTrash();
		ClearPlate();
	}
	
	public virtual bool Contains(BurgerGameIngredient.Ingredient ingredient) {
		foreach (BurgerGameIngredient containedIngredient in ingredients) {
			
			if(containedIngredient.ingredient == ingredient) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Callers use this to stop a plate from stacking more than maxNumberOfIngredients items.
	/// </summary>
	public virtual bool MoreIngredientsAllowed() {
		return ingredients.Count < maxNumberOfIngredients;
	}
}
