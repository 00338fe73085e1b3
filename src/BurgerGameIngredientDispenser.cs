/*
 * Keeps one spawned ingredient waiting at its spot and spends shared stock as pieces are taken.
 * Each Update first charges the stock once when the waiting piece leaves. It then spawns a
 * replacement if stock remains, or blinks the switch button if not.
 */
using UnityEngine;
using static ESUtilities;

public class BurgerGameIngredientDispenser : MonoBehaviour
{
	public enum IngredientType {
		Burger = 0,
		Bun = 1,
		Onion = 2,
		Tomato = 3,
		Other = 4,
	}
	
	public IngredientType type;
	public WaveSpawnerCache cache;
	public BurgerGameIngredient prefab;
	public bool infinite;
	
	protected BurgerGameIngredient instance;
	/// <summary>
	/// Set once the current instance's departure has been charged, so stock drops only once per
	/// piece.
	/// </summary>
	protected bool instanceLeftStartingPosition;
	
	protected BackAndForwardButton switchButton;

	void Start ()
	{
		switchButton = ESUtilities.GetObjectOfType<BackAndForwardButton>(false);
	}
	
	void Update ()
	{
		// Charging must come before spawning, because TryToSpawn replaces the instance and clears
		// the flag, and the departure would then go uncounted. Example: bunsPrepared 1 drops to 0,
		// and no new bun appears.
		if(instance && instance.leftStartingPosition && !instanceLeftStartingPosition) {
			if (!infinite) {
			
				switch (type) {

							case IngredientType.Burger:
								BurgerCookingGame.burgersPrepared--;
								break;
							case IngredientType.Bun:
								BurgerCookingGame.bunsPrepared--;
								break;
							case IngredientType.Onion:
								BurgerCookingGame.onionsPrepared--;
								break;
							case IngredientType.Tomato:
								BurgerCookingGame.tomatosPrepared--;

								break;

							case IngredientType.Other:
								break;

							default:
								Debug.LogError("Illegal type in BurgerGameDispenser!");
								break;
							}
				}

			instanceLeftStartingPosition = true;
		}
			
		switch(type) {
		case IngredientType.Burger:
			if(BurgerCookingGame.burgersPrepared > 0) {
				TryToSpawn();
			}
			else {
				BlinkSwitchButton();
			}
			break;
		case IngredientType.Bun:
			if(BurgerCookingGame.bunsPrepared > 0) {
				TryToSpawn();
			}
			else {
				BlinkSwitchButton();
			}
			break;
			
		case IngredientType.Onion:
			if(BurgerCookingGame.onionsPrepared > 0) {
				TryToSpawn();
			}
			else {
				BlinkSwitchButton();
			}
			break;
				
		case IngredientType.Tomato:
			if(BurgerCookingGame.tomatosPrepared > 0) {
				TryToSpawn();
			}
			else {
				BlinkSwitchButton();
			}
			break;
			
		// Other has no stock and always tries to spawn. An infinite dispenser of another type
		// still needs stock above zero.
		case IngredientType.Other:
			TryToSpawn();
			break;
			
		default:
			Debug.LogError("Illegal type in BurgerGameDispenser!");
			break;
		}
	}
	
	private bool TryToSpawn() {
		if(instance == null || instance.leftStartingPosition) {
			// Spawns the piece one unit above the dispenser and resets it before use.
			instance = (BurgerGameIngredient)cache.Spawn(prefab, this.transform.position + new Vector3(0, 1, 0));
			instance.Initialize();
			instanceLeftStartingPosition = false;
			return true;
		}
		return false;
	}
	
	private void BlinkSwitchButton() {
		if(!switchButton.blinking) {
			switchButton.Blink();
		}
	}
}
