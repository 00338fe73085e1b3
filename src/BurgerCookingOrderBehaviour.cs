/*
 * Runs one customer's burger order. It draws a random stack of ingredients, shows it as localized
 * text and a column of mini icons, times the order, and grades a plate against it. Start builds
 * the name and score lookups and the first order. Initialize clears the icons and, once started is
 * set, draws a fresh order. Each Update advances the order timer, which drives the clock fill, the
 * customer's mood and, when time runs out, deactivation. A click opens the order panel for a set
 * time and closes any other open order; MatchesIngredients and OrderComplete grade and score a
 * served plate.
 */
using static ESUtilities;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BurgerCookingOrderBehaviour : GenericGameBehaviour
{
	/// <summary>
	/// Passed to UpdateVisiblity, which does nothing here. Update uses OrderVisible while the click
	/// countdown runs and TimerVisible after it ends.
	/// </summary>
	protected enum VisibilityMode {
		TimerVisible = 0,
		OrderVisible = 1,
	}
	
	protected VisibilityMode visiblityMode;
	
	// texts
	protected TextMesh descriptionText;
	protected TextMesh timerText;
	
	// graphics
	public Transform descriptionRootNode;
	public Transform description;
	public Transform descriptionBackground;
	public Transform clock;
	
	/// <summary>
	/// Update picks this every frame from completion: up to 0.6 is Happy, up to 0.8 is Meh, and
	/// above that is Angry.
	/// </summary>
	protected enum CustomerState
	{
		Happy,
		Meh,
		Angry
	}
	
	public Transform customerHappy;
	public Transform customerMeh;
	public Transform customerAngry;
	protected CustomerState customerState;
	
	// game verables
	private List<BurgerGameIngredient.Ingredient> ingredients;
	
	/// <summary>
	/// Holds Time.timeSinceLevelLoad from the last Deactivate.
	/// </summary>
	public float timeDisabled;
	public int numberOfRandomIngredients = 3;
	
	/// <summary>
	/// Seconds left before Update folds the order panel. Each click sets it to timeOrderVisbile.
	/// </summary>
	protected float currentTimeOrderVisible;
	public float timeOrderValidMin = 10f;
	public float timeOrderValidMax = 30f;
	public float timeOrderVisbile = 3;

	/// <summary>
	/// Lifetime of the current order in seconds, drawn in GenerateOrder between timeOrderValidMin
	/// and timeOrderValidMax. Completion is currentOrderTime divided by this value.
	/// </summary>
	protected float timeOrderValid;
	protected float currentOrderTime;
	protected float completion;
	/// <summary>
	/// When true, MatchesIngredients demands the exact stack. When false, the middle layers may
	/// come in any order.
	/// </summary>
	public bool orderMatters;
	
	public float progressOnComplete = 20;
	public int scoreValue = 10;
	
	/// <summary>
	/// Each chance is compared against Random.value when GenerateOrder offers a topping. The offer
	/// still fails once the ingredient cap is reached.
	/// </summary>
	public float cheesePercentage = 0.2f;
	public float lettucePercentage = 0.6f;
	public float onionPercentage = 0.5f;
	public float tomatoPrecentage = 0.8f;
	public float saucePercentage = 0.9f;
	
	protected AudioController audioController;
	public AudioClip onOrderCompleteSound;
	public float onOrderCompleteVolume = 1;
	public AudioClip orderDeniedSound;
	public float orderDeniedVolume = 1;
	
	public float timeOrderFadeIn = 0.2f;
	public float timeOrderFadeOut = 0.2f;
	
	// buttons / controls
	public bool orderVisible;
	
	// graphics stuff
	public Transform miniBunTop;
	public Transform miniBurger;
	public Transform miniLettuce;
	public Transform miniTomato;
	public Transform miniOnion;
	public Transform miniCheese;
	public Transform miniKetchup;
	public Transform miniMustard;
	public Transform miniBunBottom;
	
	public Transform iconStartingPoint;
	/// <summary>
	/// Added to iconPosition before each icon is placed, so the first icon sits one step away from
	/// iconStartingPoint.
	/// </summary>
	public Vector3 distanceBetweenIcons = new Vector3(0f, 0f, -1f);
	protected Vector3 iconPosition;
	
	protected Dictionary<BurgerGameIngredient.Ingredient, string> ingredientToLocalizedMap;
	/// <summary>
	/// Static cap on optional toppings per order, shared by every order behaviour. It starts at 1
	/// and OrderComplete raises it by one, so orders grow as the player succeeds.
	/// </summary>
	public static int numberOfMaxIngredients = 1;
	/// <summary>
	/// Counts the optional toppings taken into the order being built. AddIngredient compares it
	/// with numberOfMaxIngredients.
	/// </summary>
	protected int currentNumberOfIngredients;

	protected Dictionary<BurgerGameIngredient.Ingredient, int> ingredientToScoreMap;
	
	/// <summary>
	/// OrderComplete looks up these per-ingredient points. The bun score counts twice because every
	/// order holds two buns.
	/// </summary>
	public int scoreBurger = 32;
	public int scoreBun = 11;
	public int scoreCheese = 9;
	public int scoreLettuce = 8;
	public int scoreOnion = 5;
	public int scoreTomato = 7;
	public int scoreMayonaise = 2;
	public int scoreKetchup = 4;
	public int scoreMustard = 3;
	
	public override void Start ()
	{
		base.Start();
		
		
		ingredientToLocalizedMap = new Dictionary<BurgerGameIngredient.Ingredient, string>();
		
		// Stores one localized name per enum value, keyed BURGER_GAME_INGREDIENT_ plus the
		// upper-case name, for UpdateText to use.
		foreach(BurgerGameIngredient.Ingredient ingredient in EnumUtil.GetValues<BurgerGameIngredient.Ingredient>()) {
			ingredientToLocalizedMap.Add(ingredient, Language.Get("BURGER_GAME_INGREDIENT_" + ingredient.ToString().ToUpper(), "BurgerCooking"));
		}
		
		descriptionText = description.GetComponent<TextMesh>();
		
		// The list must exist before GenerateOrder fills it.
		ingredients = new List<BurgerGameIngredient.Ingredient>();
		
		GenerateOrder();
		
		audioController = ESUtilities.GetObjectOfType<AudioController>(false);
		
		UpdateVisiblity(VisibilityMode.TimerVisible);
		
		// A z scale of zero collapses the order panel until a click opens it.
		descriptionRootNode.transform.localScale = new Vector3(1, 1, 0);
		
		// The ints are copied at Start, so later edits to the score fields do not reach this map.
		ingredientToScoreMap = new Dictionary<BurgerGameIngredient.Ingredient, int>();
		
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Bun, scoreBun);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Burger, scoreBurger);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Cheese, scoreCheese);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Lettuce, scoreLettuce);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Onion, scoreOnion);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Tomato, scoreTomato);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Mayonaise, scoreMayonaise);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Ketchup, scoreKetchup);
		ingredientToScoreMap.Add(BurgerGameIngredient.Ingredient.Mustard, scoreMustard);
	}
	
	public override void Initialize() {

		// Hides every icon; AddIcons in GenerateOrder shows only the ones the new order uses.
		miniBunTop.renderer.enabled = false;
		miniBurger.renderer.enabled = false;
		miniLettuce.renderer.enabled = false;
		miniTomato.renderer.enabled = false;
		miniOnion.renderer.enabled = false;
		miniCheese.renderer.enabled = false;
		miniKetchup.renderer.enabled = false;
		miniMustard.renderer.enabled = false;
		miniBunBottom.renderer.enabled = false;
		
		// Reset before GenerateOrder, so the ingredient cap counts only this order's toppings.
		currentNumberOfIngredients = 0;
		
		// Initialize draws a new order only once started is set. The panel is briefly scaled to
		// full size and ends at zero on every axis.
		if(started) {
			descriptionRootNode.transform.localScale = new Vector3(1, 1, 1);
			GenerateOrder();
			UpdateCustomerGraphics(true);
			UpdateVisiblity(VisibilityMode.TimerVisible);
			descriptionRootNode.transform.localScale = new Vector3(0, 0, 0);
		}
		
		// Resetting the timer and completion makes the next Update show a happy customer and a
		// full clock.
		currentOrderTime = 0;
		completion = 0;
	}
	
	public override void Update ()
	{
		base.Update();
		
		if(gameController.gameStarted) {
			currentOrderTime += Time.deltaTime;
			// Example: with timeOrderValid 20 and 5 seconds gone, completion is 0.25 and the clock
			// cutoff is 0.75. The clamp keeps the cutoff between 0.02 and 0.98.
			completion = currentOrderTime / timeOrderValid;
			clock.renderer.material.SetFloat("_Cutoff", Mathf.Clamp(1f - completion, 0.02f, 0.98f));
		}
		
		// Mood follows completion even before the game starts, so a fresh order shows Happy. A
		// completion of 0.7 gives Meh and 0.9 gives Angry.
		if(completion <= 0.6f) {
			customerState = CustomerState.Happy;
			UpdateCustomerGraphics(true);
		}
		else if(completion <= 0.8f) {
			customerState = CustomerState.Meh;
			UpdateCustomerGraphics(true);
		}
		else {
			customerState = CustomerState.Angry;
			UpdateCustomerGraphics(true);
		}
		
		// The order expires once its drawn lifetime has passed, and Deactivate turns the whole
		// object off.
		if(currentOrderTime >= timeOrderValid) {
			Deactivate();
		}
		
		// While the click countdown runs, the mode stays OrderVisible. When the countdown reaches
		// zero, the mode flips back once and an open panel is folded.
		if(currentTimeOrderVisible > 0) {
			currentTimeOrderVisible -= Time.deltaTime;
			visiblityMode = VisibilityMode.OrderVisible;
			UpdateVisiblity(VisibilityMode.OrderVisible);
		}
		else {
			if(visiblityMode != VisibilityMode.TimerVisible) {
				visiblityMode = VisibilityMode.TimerVisible;
				
				if(orderVisible) {
					HideOrder();
				}
			}
			
			UpdateVisiblity(VisibilityMode.TimerVisible);
		}
	}
	
	private void GenerateOrder() {
		// Icons restart from the anchor, and AddIcons steps away from it.
		iconPosition = iconStartingPoint.position;
		timeOrderValid = Random.Range(timeOrderValidMin, timeOrderValidMax);
		
		// A new order starts with the panel countdown cleared.
		currentTimeOrderVisible = 0;
		
		ingredients.Clear();
		
		// The bottom bun, burger and top bun bypass the cap, so every order has at least three
		// entries, which the ranges in MatchesIngredients need.
		AddIngredient(BurgerGameIngredient.Ingredient.Bun, miniBunBottom, true);
		AddIngredient(BurgerGameIngredient.Ingredient.Burger, miniBurger, true);
		
		// Toppings are offered in this order, so earlier ones use up the cap first. Example: with
		// cap 2, a cheese miss followed by lettuce and onion hits leaves tomato and sauce refused.
		if(Random.value < cheesePercentage) {
			AddIngredient(BurgerGameIngredient.Ingredient.Cheese, miniCheese, false);
		}
		
		if(Random.value < lettucePercentage) {
			AddIngredient(BurgerGameIngredient.Ingredient.Lettuce, miniLettuce, false);
		}
		
		if(Random.value < onionPercentage) {
			AddIngredient(BurgerGameIngredient.Ingredient.Onion, miniOnion, false);
		}
		
		if(Random.value < tomatoPrecentage) {
			AddIngredient(BurgerGameIngredient.Ingredient.Tomato, miniTomato, false);
		}
		
		if(Random.value < saucePercentage) {
			// Random.Range with ints excludes 3, so it yields 0, 1 or 2. A 0 means no sauce, so
			// ketchup and mustard each take about a third of the sauce roll.
			int random = Random.Range(0, 3);
			switch(random) {
			case 0:
				break;
			case 1:
				AddIngredient(BurgerGameIngredient.Ingredient.Ketchup, miniKetchup, false);
				break;
			case 2:
				AddIngredient(BurgerGameIngredient.Ingredient.Mustard, miniMustard, false);
				break;
			}
		}
		
		AddIngredient(BurgerGameIngredient.Ingredient.Bun, miniBunTop, true);
		
		// Reversing puts the top bun first and the bottom bun last, the order used by the text,
		// the icons and the matching.
		ingredients.Reverse();
		
		AddIcons();
		
		UpdateText();
	}
	
	private void UpdateText() {
		string text = string.Empty;
		foreach(BurgerGameIngredient.Ingredient ingredient in ingredients) {
			// Writes one localized line per entry, from top to bottom.
			text += ingredientToLocalizedMap[ingredient] + "\n";
		}
		descriptionText.text = text;
	}
	
	/// <summary>
	/// Compares a reversed copy of the plate list (top first), so the plate's own order is kept.
	/// </summary>
	public bool MatchesIngredients(List<BurgerGameIngredient> plateIngredients) {
		plateIngredients = new List<BurgerGameIngredient>(plateIngredients);
		plateIngredients.Reverse();
		
		// Unequal counts fail at once. Equal counts also make the leftover check below exact.
		if(plateIngredients.Count != ingredients.Count) {
			return false;
		}
		
		if(orderMatters) {
			for(int i = 0; i < ingredients.Count; i++) {
				// Every layer must be cooked or need no cooking, and must sit in the same place as
				// in the order.
				if(plateIngredients[i].cookState != BurgerGameIngredient.CookState.NoCookingNeeded && plateIngredients[i].cookState != BurgerGameIngredient.CookState.Cooked) {
					return false;
				}
				
				if(ingredients[i] != plateIngredients[i].ingredient) {
					return false;
				}
			}
			
			return true;
		}
		else {
			foreach(BurgerGameIngredient ingredient in plateIngredients) {
				if(!ingredient.IsDone()) {
					return false;
				}
			}
			
			// Without order, the first two entries (the top bun and the layer under it) must still
			// match exactly.
			for(int i = 0; i < 2; i++) {
				if(ingredients[i] != plateIngredients[i].ingredient) {
					return false;
				}
			}
			
			// Entries from index 2 to the second-to-last are compared as a multiset. Example: the
			// order Bun, Lettuce, Cheese, Burger, Bun has Count 5, so indices 2 and 3 (Cheese and
			// Burger) may be swapped on the plate.
			int numberOfIngredients = ingredients.Count - 3;
			
			List<BurgerGameIngredient.Ingredient> orderTypes = ingredients.GetRange(2, numberOfIngredients);
			List<BurgerGameIngredient> plateTypes = plateIngredients.GetRange(2, numberOfIngredients);
			
			for(int i = 0; i < numberOfIngredients; i++) {
				BurgerGameIngredient.Ingredient type = orderTypes[i];
				
				// Each ordered type removes one matching plate entry, so a duplicate must appear
				// equally often on both sides. The break leaves the loop right after Remove
				// changes the list.
				foreach(BurgerGameIngredient ingredient in plateTypes) {
					if(ingredient.ingredient == type) {
						plateTypes.Remove(ingredient);
						break;
					}
				}
			}
			
			// Both ranges have the same length, so anything left over means a wrong or extra
			// layer.
			if(plateTypes.Count != 0) {
				return false;
			}
			
			// The bottom entry must match as well.
			if(ingredients[ingredients.Count-1] != plateIngredients[plateIngredients.Count-1].ingredient) {
					return false;
			}
			
			return true;
		}
	}
	
	public void OrderComplete() {
		// The order's value plus the points of each ordered ingredient.
		int addedScore = scoreValue;
		
		// Example with the default scores: Bun, Burger, Bun gives 10 + 11 + 32 + 11 = 64.
		foreach(BurgerGameIngredient.Ingredient ingredient in ingredients) {
			addedScore += ingredientToScoreMap[ingredient];
		}
		
		// Health goes to the BurgerCookingGame and points go to the ScoreManager, both looked up
		// with GetObjectOfType. The base AddScore then gets the same value.
		ESUtilities.GetObjectOfType<BurgerCookingGame>(false).IncreaseHealth(progressOnComplete);
		ESUtilities.GetObjectOfType<ScoreManager>(false).AddScore(addedScore);
		
		audioController.PlaySound(onOrderCompleteSound, onOrderCompleteVolume);
		
		AddScore(addedScore);
		
		// Raising the shared static cap lets every later order carry one more topping.
		numberOfMaxIngredients++;
	}
	
	public void OrderDenied() {
		audioController.PlaySound(orderDeniedSound, orderDeniedVolume);
	}
	
	public override void Activate()
	{
		base.Activate();
		
		gameObject.SetActiveRecursively(true);
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
		gameObject.SetActiveRecursively(false);
		
		timeDisabled = Time.timeSinceLevelLoad;
	}
	
	public override void HandleClickPressed ()
	{
		base.HandleClickPressed();
		
		// Each click restarts the visible countdown, even when the click closes the panel.
		currentTimeOrderVisible = timeOrderVisbile;
		
		if(!orderVisible) {
			ShowOrder();
		}
		else {
			HideOrder();
		}
	}
	
	protected virtual void UpdateVisiblity(VisibilityMode mode) {

	}
	
	/// <summary>
	/// All three faces are hidden first, so at most one shows. Passing false leaves all of them
	/// hidden.
	/// </summary>
	public virtual void UpdateCustomerGraphics(bool visible) {
		customerHappy.renderer.enabled = false;
		customerMeh.renderer.enabled = false;
		customerAngry.renderer.enabled = false;
		
		if(visible) {
			switch(customerState) {
			case CustomerState.Happy:
				customerHappy.renderer.enabled = true;
				break;
			case CustomerState.Meh:
				customerMeh.renderer.enabled = true;
				break;
			case CustomerState.Angry:
				customerAngry.renderer.enabled = true;
				break;
			}
		}
	}
	
	public void ShowOrder() {
		// Any other open order is folded first, so opening through here leaves only this panel
		// open among those found.
		BurgerCookingOrderBehaviour[] behaviours = ESUtilities.GetObjectsOfType<BurgerCookingOrderBehaviour>();
		foreach(BurgerCookingOrderBehaviour behaviour in behaviours) {
			if(behaviour == this) {
				continue;
			}
			
			if(behaviour.orderVisible) {
				behaviour.HideOrder();
			}
		}
		
		orderVisible = true;
		
		// Stopping running fades keeps a fold-out from fighting this fold-in.
		StopAllCoroutines();
		StartCoroutine(ShowOrderCo());
	}
	
	public void HideOrder() {
		orderVisible = false;
		StopAllCoroutines();
		StartCoroutine(HiderOrderCo());
	}
	
	protected IEnumerator ShowOrderCo() {
		float currentTime = 0;
		float totalTime = timeOrderFadeIn;
		
		// Grows the panel's z scale from 0 to 1 over timeOrderFadeIn. Example: 0.2 s at 0.05 s per
		// frame takes four frames. A zero fade time skips the loop and snaps straight to full
		// size.
		while(currentTime < totalTime) {
			currentTime += Time.deltaTime;
			Vector3 scale = new Vector3(1, 1, Mathf.Clamp01(currentTime / totalTime));
			descriptionRootNode.transform.localScale = scale;
			yield return null;
		}
		
		descriptionRootNode.transform.localScale = new Vector3(1, 1, 1);
	}
	
	protected IEnumerator HiderOrderCo() {
		float currentTime = 0;
		float totalTime = timeOrderFadeOut;
		
		while(currentTime < totalTime) {
			currentTime += Time.deltaTime;
			// Mirrors ShowOrderCo, shrinking z from 1 to 0 over timeOrderFadeOut.
			Vector3 scale = new Vector3(1, 1, 1-Mathf.Clamp01(currentTime / totalTime));
			descriptionRootNode.transform.localScale = scale;
			yield return null;
		}
		
		descriptionRootNode.transform.localScale = new Vector3(1, 1, 0);
	}
	
	public bool AddIngredient(BurgerGameIngredient.Ingredient ingredient, Transform icon, bool ignoreIngredientCount = false) {
		// Optional toppings are refused once the count reaches the cap. Entries with
		// ignoreIngredientCount always go in and are not counted. The return value says whether
		// the entry was added.
		if(currentNumberOfIngredients < numberOfMaxIngredients || ignoreIngredientCount) {
			ingredients.Add(ingredient);
			if(!ignoreIngredientCount) {
				currentNumberOfIngredients++;
			}
			return true;
		}
		else {
			return false;
		}
	}
	
	private void AddIcons() {
		// The list is top first, so the first Bun met gets the top-bun icon and the second gets
		// the bottom one.
		bool topBunPlaced = false;
		
		foreach(BurgerGameIngredient.Ingredient ingredient in ingredients) {
			Transform icon = null;
			
			switch(ingredient) {
			case BurgerGameIngredient.Ingredient.Bun:
				if(!topBunPlaced) {
					topBunPlaced = true;
					icon = miniBunTop;
				}
				else {
					icon = miniBunBottom;
				}
				break;
			case BurgerGameIngredient.Ingredient.Burger:
				icon = miniBurger;
				break;
			case BurgerGameIngredient.Ingredient.Cheese:
				icon = miniCheese;
				break;
			case BurgerGameIngredient.Ingredient.Onion:
				icon = miniOnion;
				break;
			case BurgerGameIngredient.Ingredient.Tomato:
				icon = miniTomato;
				break;
			case BurgerGameIngredient.Ingredient.Ketchup:
				icon = miniKetchup;
				break;
			case BurgerGameIngredient.Ingredient.Mustard:
				icon = miniMustard;
				break;
			case BurgerGameIngredient.Ingredient.Lettuce:
				icon = miniLettuce;
				break;
			}
			
			// Entries with no icon, such as Mayonaise, are skipped without moving the next
			// position.
			if(icon) {
				iconPosition += distanceBetweenIcons;
				print(iconPosition);
				icon.renderer.enabled = true;
				icon.position = iconPosition;
			}
		}
	}
}
