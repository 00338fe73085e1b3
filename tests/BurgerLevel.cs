/*
 * Assembles the burger kitchen scene through the Scene helpers and wires each part to the objects
 * it works with. Build adds the score manager, the shared GameController setup and an object
 * tagged "Root", then the game's counter texts and progress bar, then the camera view with its
 * switch button. It then creates one WaveSpawnerCache, which the two ingredient dispensers, the
 * sauce dispenser and the order spawner are all given, along with prefabs taken from the same Food
 * and OrderPrefab results the cache pools. Area and Body make trigger boxes and kinematic
 * rigidbodies; Prep and Food fill in belt items and grill pieces.
 */
using UnityEngine;

/// <summary>
/// The burger kitchen as the engine would load it: the grill side (dispensers, a grill, a plate, the
/// sauce bottle, the order row; pieces, sauce and orders pooled by a WaveSpawnerCache) and, 20 units right,
/// the preparation belt with its "Target"; the switch button moves the "View" (camera and button).
/// </summary>
static class BurgerLevel
{
	public const string Name = "BurgerCooking";
	/// <summary>
	/// The ingredient dispensers are built one unit below Patty and Bun; Grill, Plate, Sauce and
	/// Order mark where those parts go.
	/// </summary>
	public static readonly Vector3 Patty = new Vector3(-6, 1, 4), Bun = new Vector3(-6, 1, 0), Grill = new Vector3(0, 0, 5),
		Plate = new Vector3(0, 0, -1), Sauce = new Vector3(4, 0, -1), Order = new Vector3(6, 0, 4);
	/// <summary>
	/// Holds the order prefab made by the latest Build, so code outside this class can reach it.
	/// </summary>
	public static BurgerCookingOrderBehaviour order;

	public static void Build()
	{
		Scene.Make("ScoreManager").AddComponent<BurgerGameScoreManager>().scoreText3D = Scene.Text("Score").transform;
		Scene.Shared<GameController>(Name);
		Scene.Make("Root").tag = "Root";
		BurgerCookingGame game = Scene.Make("BurgerCookingGame").AddComponent<BurgerCookingGame>();
		game.burgersCount = Scene.Text("Burgers").transform;
		game.bunsCount = Scene.Text("Buns").transform;
		game.tomatosCount = Scene.Text("Tomatos").transform;
		game.onionsCount = Scene.Text("Onions").transform;
		game.progressBar = Scene.Visual("HealthBar");
		game.green = new Color(0, 1, 0, 1);
		game.yellow = Color.yellow;
		game.red = Color.red;

		GameObject view = Scene.Make("View");
		// Parenting the main camera to View makes the button's move of View carry the camera. The
		// button is also placed under View, at (-8, 1, -6), so it moves along with it.
		Camera.main.transform.parent = view.transform;
		BackAndForwardButton button = Scene.Button<BackAndForwardButton>("Switch", view.transform, new Vector3(-8, 1, -6));
		button.nodeToMove = view.transform;
		// The 20-unit move matches the belt at x = 20, so one move takes the view from the grill
		// side to the belt in 0.2 s.
		button.distanceToMove = new Vector3(20, 0, 0);
		button.timeToMove = 0.2f;
		button.savePosition = false;
		button.visible = true;

		WaveSpawnerCache cache = Scene.Make("Cache").AddComponent<WaveSpawnerCache>();
		// Two instances are pooled for each of the four prefabs listed below.
		cache.numberOfPrefabsToCache = 2;
		BurgerGameBurger patty = Food<BurgerGameBurger>("Patty", BurgerGameIngredient.Ingredient.Burger, null);
		// Each bun half gets a "Top" visual as its cooked-burger-top texture.
		BurgerGameBun bun = Food<BurgerGameBun>("BunHalf", BurgerGameIngredient.Ingredient.Bun, b => b.textureCookedBurgerTop = Scene.Visual("Top", b.transform));
		BurgerGameIngredient ketchup = Food<BurgerGameIngredient>("Ketchup", BurgerGameIngredient.Ingredient.Ketchup, null);
		order = OrderPrefab();
		cache.prefabsToCache = new GenericGameBehaviour[] { patty, bun, ketchup, order };
		Dispenser(BurgerGameIngredientDispenser.IngredientType.Burger, patty, cache, Patty);
		Dispenser(BurgerGameIngredientDispenser.IngredientType.Bun, bun, cache, Bun);

		// The grill is a 2 by 4 by 2 trigger tagged AlternativeTarget and, unlike the plate and
		// the sauce bottle, it has no rigidbody.
		GameObject grill = Area("Grill", "AlternativeTarget", Grill, new Vector3(2, 4, 2));
		grill.AddComponent<BurgerGameGrill>();
		Body(Area("Plate", "Target", Plate, new Vector3(2, 4, 2))).AddComponent<BurgerGamePlate>();
		// The sauce bottle is an untagged 1-unit trigger with a kinematic body; it dispenses the
		// pooled ketchup prefab.
		BurgerGameSauceDispenser sauce = Body(Area("Sauce", "Untagged", Sauce, Vector3.one)).AddComponent<BurgerGameSauceDispenser>();
		sauce.cache = cache;
		sauce.prefab = ketchup;
		BurgerGameOrderSpawner orders = Scene.Make("Orders", null, Order).AddComponent<BurgerGameOrderSpawner>();
		orders.cache = cache;
		orders.prefab = order;
		// One order at a time, 0.5 s apart, with extra orders unlocked from a game progress of 0.
		orders.maxNumberOfOrdersToSpawn = 1;
		orders.timeBetweenOrdersSpawn = 0.5f;
		orders.AdditionOrdersUnlockedAtGameProgress = new[] { 0f };

		Scene.Make("Belt", null, new Vector3(20, 0, 0)).AddComponent<BurgerPrepConveyorBelt>();
		// BeltEnd is 1 wide and 15 deep, spanning z from -7.5 to 7.5, which covers all four items
		// at z = 4.5, 1.5, -1.5 and -4.
		Area("BeltEnd", "Target", new Vector3(20, 0, 0), new Vector3(1, 4, 15));
		Prep<BurgerPrepBurger>("Ball", 4.5f, p =>
		{
			p.burgerBall = Scene.Visual("Ball", p.transform);
			p.burgerMid = Scene.Visual("Mid", p.transform);
			p.burgerFlat = Scene.Visual("Flat", p.transform);
			// Three hits are needed, with Ball, Mid and Flat visuals for the burger's stages.
			p.numberOfHitsNeeded = 3;
		});
		Prep<BurgerPrepBun>("WholeBun", 1.5f, b =>
		{
			b.burgerParts = new[] { Scene.Visual("Top", b.transform), Scene.Visual("Bottom", b.transform) };
			// Splitting the bun takes 4 saw motions.
			b.requiredNumberOfSawMotions = 4;
		});
		// The onion keeps the default vegetableType; only the tomato sets its own.
		Prep<BurgerPrepVegetable>("Onion", -1.5f, v => v.vegetableParts = Parts(v.transform));
		Prep<BurgerPrepVegetable>("Tomato", -4, v =>
		{
			v.vegetableType = BurgerPrepVegetable.VegetableType.Tomato;
			v.vegetableParts = Parts(v.transform);
		});
	}

	/// <summary>
	/// Three part visuals named A, B and C under the given parent.
	/// </summary>
	static Transform[] Parts(Transform parent) { return new[] { Scene.Visual("A", parent), Scene.Visual("B", parent), Scene.Visual("C", parent) }; }

	/// <summary>
	/// An object at the given position with a trigger BoxCollider of the given size and the given
	/// tag.
	/// </summary>
	public static GameObject Area(string name, string tag, Vector3 position, Vector3 size)
	{
		GameObject go = Scene.Make(name, null, position);
		go.tag = tag;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	/// <summary>
	/// Adds a kinematic Rigidbody and returns the same object, so that calls can be chained.
	/// </summary>
	static GameObject Body(GameObject go)
	{
		go.AddComponent<Rigidbody>().isKinematic = true;
		return go;
	}

	/// <summary>An item on the belt, 1.5 units before its end, riding towards it at 0.5 unit/s.</summary>
	static void Prep<T>(string name, float z, System.Action<T> setup) where T : BurgerPrepIngredient
	{
		// The item's centre at x = 18 is 1.5 from BeltEnd's near face at 19.5 (20 - 1/2); its own
		// 1-wide box reaches 18.5, which leaves a 1-unit gap.
		T item = Body(Area(name, "Untagged", new Vector3(18, 0, z), new Vector3(1, 1, 2))).AddComponent<T>();
		item.gameObject.AddComponent<MeshRenderer>();
		item.direction = new Vector3(0.5f, 0, 0);
		// Setup runs last, so it can override anything set above.
		setup(item);
	}

	static void Dispenser(BurgerGameIngredientDispenser.IngredientType type, BurgerGameIngredient prefab, WaveSpawnerCache cache, Vector3 at)
	{
		// Each dispenser sits one unit below its point and is named after its type; for example,
		// Patty (-6, 1, 4) gives "BurgerDispenser" at (-6, 0, 4).
		BurgerGameIngredientDispenser d = Scene.Make(type + "Dispenser", null, at - Vector3.up).AddComponent<BurgerGameIngredientDispenser>();
		d.type = type;
		d.prefab = prefab;
		d.cache = cache;
	}

	/// <summary>A piece to grill or stack; a grilled one cooks in 0.5 s and burns 1 s later.</summary>
	static T Food<T>(string name, BurgerGameIngredient.Ingredient kind, System.Action<T> setup) where T : BurgerGameIngredient
	{
		return Scene.Prefab<T>(name, go =>
		{
			// Every piece gets a kinematic body and a trigger box of default size.
			Body(go);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			T food = go.GetComponent<T>();
			food.ingredient = kind;
			BurgerGameBurger grilled = food as BurgerGameBurger;
			// The cast gives null for a component that is not a BurgerGameBurger, so only such
			// pieces get the three textures and the cook and burn timings.
			if (grilled)
			{
				grilled.textureRaw = Scene.Visual("Raw", go.transform);
				grilled.textureCooked = Scene.Visual("Cooked", go.transform);
				grilled.textureBurned = Scene.Visual("Burned", go.transform);
				grilled.timeDone = 0.5f;
				grilled.timeBurned = 1;
			}
			// Setup is optional; the patty and the ketchup pass null.
			if (setup != null) setup(food);
		});
	}

	/// <summary>A customer with a plain bun-patty-bun order and 30 s of patience.</summary>
	static BurgerCookingOrderBehaviour OrderPrefab()
	{
		return Scene.Prefab<BurgerCookingOrderBehaviour>("Order", go =>
		{
			// Orders are tagged Finish and have a 2 by 4 by 2 trigger, the same size as the grill
			// and the plate.
			go.tag = "Finish";
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(2, 4, 2);
			box.isTrigger = true;
			BurgerCookingOrderBehaviour o = go.GetComponent<BurgerCookingOrderBehaviour>();
			Transform t = go.transform;
			// The description root holds the order's text and background, and Icons marks where
			// the order's icons begin.
			o.descriptionRootNode = Scene.Make("Description", t).transform;
			o.description = Scene.Text("Text", o.descriptionRootNode).transform;
			o.descriptionBackground = Scene.Visual("Background", o.descriptionRootNode);
			o.clock = Scene.Visual("Clock", t);
			o.customerHappy = Scene.Visual("Happy", t);
			o.customerMeh = Scene.Visual("Meh", t);
			o.customerAngry = Scene.Visual("Angry", t);
			o.iconStartingPoint = Scene.Make("Icons", t).transform;
			o.miniBunTop = Scene.Visual("MiniBunTop", t);
			o.miniBurger = Scene.Visual("MiniBurger", t);
			o.miniLettuce = Scene.Visual("MiniLettuce", t);
			o.miniTomato = Scene.Visual("MiniTomato", t);
			o.miniOnion = Scene.Visual("MiniOnion", t);
			o.miniCheese = Scene.Visual("MiniCheese", t);
			o.miniKetchup = Scene.Visual("MiniKetchup", t);
			o.miniMustard = Scene.Visual("MiniMustard", t);
			o.miniBunBottom = Scene.Visual("MiniBunBottom", t);
			o.timeOrderValidMin = o.timeOrderValidMax = 30;
			o.cheesePercentage = o.lettucePercentage = o.onionPercentage = o.tomatoPrecentage = o.saucePercentage = 0;
		});
	}
}
