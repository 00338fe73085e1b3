/*
 * Drives the burger-cooking level with simulated mouse, touch and frame steps, then asserts on the
 * scene the game code leaves behind. Each test starts with Load, which resets the scene, loads the
 * level, lets the test adjust components, and clicks once. Drag, Serve, Saw and Click turn pointer
 * gestures into Host frame steps. At, One and Count read the results back. Pieces are found by
 * nearest position to BurgerLevel points rather than by reference, and every test ends by
 * asserting that Host.errors is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BurgerTests
{
	/// <summary>
	/// Shorthands for the two drop points that most gestures start or end on.
	/// </summary>
	static readonly Vector3 Grill = BurgerLevel.Grill, Plate = BurgerLevel.Plate;

	/// <summary>
	/// Returns whatever object of type T the engine finds first, or null through the as cast; the
	/// tests use it where the level holds one such object.
	/// </summary>
	static T One<T>() where T : Object { return Object.FindObjectOfType(typeof(T)) as T; }

	/// <summary>The active piece of type T nearest a point.</summary>
	static T At<T>(Vector3 p) where T : Component
	{
		// Squared distance sorts in the same order as distance without a square root; First throws
		// on an empty sequence, so a missing piece fails the test here.
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(c => (c.transform.position - p).sqrMagnitude).First();
	}

	static void Load(System.Action tweak = null)
	{
		Scene.Reset();
		// This is a static field, so it is set again before every load; with 1, the first test's
		// order reads Bun, Burger, Bun.
		BurgerCookingOrderBehaviour.numberOfMaxIngredients = 1;
		Host.RegisterLevel(BurgerLevel.Name, BurgerLevel.Build);
		Host.LoadLevel(BurgerLevel.Name);
		// The tweak runs between loading and the click below, so fields such as startingBurgers or
		// healthPerSecond are changed before the first input.
		if (tweak != null) tweak();
		Scene.ClickAt(new Vector3(-3, 0, -5));
	}

	static void Drag(Vector3 from, params Vector3[] path)
	{
		// Two frames after the press let it register before the pointer moves; each waypoint gets
		// three frames, and two frames after the release let the drop be handled before the caller
		// asserts.
		Host.mousePosition = Scene.OnScreen(from);
		Host.mouseButtons[0] = true;
		Host.Step(2);
		foreach (Vector3 to in path)
		{
			Host.mousePosition = Scene.OnScreen(to);
			Host.Step(3);
		}
		Host.mouseButtons[0] = false;
		Host.Step(2);
	}

	/// <summary>Takes a piece from its dispenser, grills it for the given time and puts it on the plate.</summary>
	static BurgerGameBurger Serve(Vector3 dispenser, float grill = 0.6f)
	{
		// The piece is looked up before the drag because the dispenser spot then holds a new one;
		// the cast throws if the nearest ingredient is not a BurgerGameBurger.
		BurgerGameBurger piece = (BurgerGameBurger)At<BurgerGameIngredient>(dispenser);
		Drag(dispenser, Grill);
		// 0.6 s cooks a piece in these tests, while 1.6 s burns it, as the burn test shows.
		Host.Run(grill);
		Drag(Grill, Plate);
		return piece;
	}

	/// <summary>
	/// The raw, cooked, burned and bun-top looks are separate transforms, so a look counts as shown
	/// when its renderer is enabled.
	/// </summary>
	static bool Shown(Transform t) { return t.renderer.enabled; }

	/// <summary>
	/// A missing object name makes Find return null and fails the test with a null reference.
	/// </summary>
	static string Count(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	[Fact]
	public void GrilledBunPattyBunOnAPlateCompletesTheOrder()
	{
		// Four patties in stock, so taking one onto the grill shows 3x.
		Load(() => One<BurgerCookingGame>().startingBurgers = 4);
		BurgerGamePlate plate = One<BurgerGamePlate>();
		BurgerGameBurger bottom = Serve(BurgerLevel.Bun);
		BurgerGameBurger patty = At<BurgerGameBurger>(BurgerLevel.Patty);
		Drag(BurgerLevel.Patty, Grill);
		// A docked piece takes the grill's x and z but sits at height 1.
		Assert.Equal(new Vector3(Grill.x, 1, Grill.z), patty.transform.position);
		Assert.True(One<BurgerGameGrill>().occupied);
		Assert.True(Shown(patty.textureRaw));
		Host.Run(0.6f);
		Assert.True(Shown(patty.textureCooked) && !Shown(patty.textureRaw));
		Assert.Equal("3x", Count("Burgers"));
		// Once its patty is taken, the dispenser spot holds a different one.
		Assert.NotEqual(patty, At<BurgerGameBurger>(BurgerLevel.Patty));
		Drag(Grill, Plate);
		Assert.False(One<BurgerGameGrill>().occupied);
		BurgerGameBurger top = Serve(BurgerLevel.Bun);
		// The second patty can only take the grill because the first one left it.
		Drag(BurgerLevel.Patty, Grill); // the next patty grills
		Assert.Equal(plate.transform, patty.transform.parent);
		// A bun's look depends on its place in the stack: the top bun shows its top half and the
		// bottom bun its plain cooked look.
		Assert.True(Shown(((BurgerGameBun)top).textureCookedBurgerTop) && !Shown(top.textureCooked));
		Assert.True(Shown(bottom.textureCooked) && !Shown(((BurgerGameBun)bottom).textureCookedBurgerTop));
		Assert.Equal("2x", Count("Buns"));

		BurgerCookingOrderBehaviour order = At<BurgerCookingOrderBehaviour>(BurgerLevel.Order);
		Assert.True(order.gameObject.active);
		// Clicking the order opens its description, with one line per required piece.
		Scene.ClickAt(BurgerLevel.Order);
		Assert.Equal("Bun\nBurger\nBun\n", order.description.GetComponent<TextMesh>().text);
		Drag(Plate, BurgerLevel.Order);
		Assert.False(order.gameObject.active);
		Assert.False(patty.gameObject.active);
		Assert.Equal(Plate, plate.transform.position);
		// The expected score is built from the order's own weights: the value plus one patty plus
		// two buns, doubled. For example, with 10, 5 and 2 it is 2·(10+5+2·2)=38.
		int score = 2 * (order.scoreValue + order.scoreBurger + 2 * order.scoreBun);
		Assert.Equal(score.ToString(), Count("Score"));
		// A served order pushes the bar past 0.6 and turns it green.
		Assert.True(One<BurgerCookingGame>().progressBar.localScale.x > 0.6f);
		Assert.Equal(One<BurgerCookingGame>().green, One<BurgerCookingGame>().progressBar.renderer.material.color);
		// The served patty, taken again by the dispenser, leaves the grill to the next one.
		Drag(BurgerLevel.Patty, Plate);
		Assert.True(patty.gameObject.active);
		Assert.True(One<BurgerGameGrill>().occupied);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APartPlateIsDeniedAndCompletedLaterAndAGrillTakesOnePiece()
	{
		Load();
		Serve(BurgerLevel.Bun);
		Drag(BurgerLevel.Patty, Grill);
		BurgerGameBurger second = At<BurgerGameBurger>(BurgerLevel.Patty);
		// The grill is occupied, so this second patty is sent back to its dispenser spot.
		Drag(BurgerLevel.Patty, Grill);
		Assert.Equal(BurgerLevel.Patty, second.transform.position);
		Host.Run(0.6f);
		Drag(Grill, Plate);
		BurgerCookingOrderBehaviour order = At<BurgerCookingOrderBehaviour>(BurgerLevel.Order);
		// A plate with only the bottom bun and a patty is refused: the order stays active and the
		// score stays 0.
		Drag(Plate, BurgerLevel.Order);
		Assert.True(order.gameObject.active);
		Assert.Equal("0", Count("Score"));
		// Adding the top bun lets the same plate complete the order on the next try.
		Serve(BurgerLevel.Bun);
		Drag(Plate, BurgerLevel.Order);
		Assert.False(order.gameObject.active);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APattyDocksWhereItIsDroppedAndLeavesGrillsRight()
	{
		BurgerGameGrill second = null;
		// next is a second grill 1.4 to the right; far is empty space away from every target.
		Vector3 next = Grill + new Vector3(1.4f, 0, 0), far = new Vector3(-3, 0, 5);
		Load(() =>
		{
			// A one-piece plate, so the bun dragged onto it fills it.
			One<BurgerGamePlate>().maxNumberOfIngredients = 1;
			// The box is 2 wide and centred at next, so it spans x from Grill.x+0.4 to
			// Grill.x+2.4. Grill+(2,0,0) lies inside it, and Grill itself lies outside.
			second = BurgerLevel.Area("Grill2", "AlternativeTarget", next, new Vector3(2, 4, 2)).AddComponent<BurgerGameGrill>();
		});
		BurgerGameGrill first = One<BurgerGameGrill>();
		Drag(BurgerLevel.Bun, Plate);
		BurgerGameBurger patty = At<BurgerGameBurger>(BurgerLevel.Patty);
		// The full plate sends it back; over the second grill alone, then dropped on the first (it
		// still overlaps the second), it docks there, and put back in place it keeps that grill.
		Drag(BurgerLevel.Patty, Plate);
		Assert.Equal(BurgerLevel.Patty, patty.transform.position);
		Drag(BurgerLevel.Patty, Grill + new Vector3(2, 0, 0), Grill);
		Assert.Equal(new Vector3(Grill.x, 1, Grill.z), patty.transform.position);
		// A drag that starts and ends on the grill leaves the patty docked there.
		Drag(Grill, Grill);
		Assert.Equal(new Vector3(Grill.x, 1, Grill.z), patty.transform.position);
		Assert.True(first.occupied && !second.occupied);
		// Moved to the second grill, then dropped over empty space, it goes back to the second.
		Drag(Grill, Grill + new Vector3(2, 0, 0));
		Assert.True(second.occupied && !first.occupied);
		Drag(next, far);
		Assert.Equal(new Vector3(next.x, 1, next.z), patty.transform.position);
		Assert.True(second.occupied && !first.occupied);
		// Dropped nearest the grill another patty has taken since, it goes back to its own.
		Drag(BurgerLevel.Patty, Grill);
		Drag(next, Grill);
		Assert.Equal(new Vector3(next.x, 1, next.z), patty.transform.position);
		Assert.True(second.occupied && first.occupied);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APattyLeftOnTheGrillBurnsAndIsDenied()
	{
		Load();
		Serve(BurgerLevel.Bun);
		// 1.6 s on the grill burns the patty, where 0.6 s cooks it.
		BurgerGameBurger patty = Serve(BurgerLevel.Patty, 1.6f);
		Assert.True(Shown(patty.textureBurned) && !Shown(patty.textureCooked));
		Serve(BurgerLevel.Bun);
		BurgerCookingOrderBehaviour order = At<BurgerCookingOrderBehaviour>(BurgerLevel.Order);
		// The burned stack is refused and keeps all three pieces on the plate.
		Drag(Plate, BurgerLevel.Order);
		Assert.True(order.gameObject.active);
		Assert.Equal(3, One<BurgerGamePlate>().transform.childCount);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SauceReleasedOverAPlateIsAddedToIt()
	{
		Load();
		BurgerGameSauceDispenser sauce = One<BurgerGameSauceDispenser>();
		// Released over empty space, the sauce adds nothing and the dispenser springs back.
		Drag(BurgerLevel.Sauce, new Vector3(4, 0, -5));
		Assert.Equal(BurgerLevel.Sauce, sauce.transform.position);
		Assert.Equal(0, One<BurgerGamePlate>().transform.childCount);
		Drag(BurgerLevel.Sauce, Plate);
		Assert.Equal(BurgerLevel.Sauce, sauce.transform.position);
		BurgerGameIngredient ketchup = One<BurgerGamePlate>().GetComponentsInChildren<BurgerGameIngredient>()[0];
		Assert.Equal(BurgerGameIngredient.Ingredient.Ketchup, ketchup.ingredient);
		// The ketchup takes the first stack slot, one offset above the plate.
		Assert.Equal(Plate + One<BurgerGamePlate>().offsetPerStack, ketchup.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnOrderRunsOutOfPatienceAndComesBack()
	{
		// Both ends of the patience range are set to 1 s, so the mood changes fall at fixed times.
		Load(() => BurgerLevel.order.timeOrderValidMin = BurgerLevel.order.timeOrderValidMax = 1);
		Host.Run(0.6f);
		BurgerCookingOrderBehaviour order = At<BurgerCookingOrderBehaviour>(BurgerLevel.Order);
		Scene.ClickAt(BurgerLevel.Order);
		// Counting from load, the checks come at 0.9, 1.2, 1.4 and 1.6 s: happy, meh, angry, then
		// gone; at 2.2 s the order is back.
		Host.Run(0.3f);
		Assert.Equal(Vector3.one, order.descriptionRootNode.localScale);
		Assert.True(Shown(order.customerHappy) && !Shown(order.customerMeh));
		Host.Run(0.3f);
		Assert.True(Shown(order.customerMeh) && !Shown(order.customerHappy));
		Host.Run(0.2f);
		Assert.True(Shown(order.customerAngry) && !Shown(order.customerMeh));
		Host.Run(0.2f);
		Assert.False(order.gameObject.active);
		Host.Run(0.6f);
		Assert.True(order.gameObject.active);
		Assert.True(Shown(order.customerHappy));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnEmptyStockBlinksTheSwitchButton()
	{
		// With no patties in stock, the dispenser piece is expected to sit more than 1 away from
		// its spot.
		Load(() => One<BurgerCookingGame>().startingBurgers = 0);
		BackAndForwardButton button = One<BackAndForwardButton>();
		Assert.True(button.blinking);
		Assert.Equal("0x", Count("Burgers"));
		Assert.True((At<BurgerGameIngredient>(BurgerLevel.Patty).transform.position - BurgerLevel.Patty).magnitude > 1);
		float least = 1;
		// Samples the button's alpha over 30 frames; a minimum under 0.1 shows that the blink
		// fades it out.
		for (int i = 0; i < 30; i++, Host.Step()) least = Mathf.Min(least, button.buttonUp.renderer.material.color.a);
		Assert.True(least < 0.1f);
		Host.Run(3);
		Assert.True(button.blinking);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HealthRunningOutEndsTheGame()
	{
		// Health drains at 40 per second, so the bar is yellow by 0.5 s and red by 0.7 s, and the
		// game ends before 1.3 s.
		Load(() => One<BurgerCookingGame>().healthPerSecond = -40);
		BurgerCookingGame game = One<BurgerCookingGame>();
		Host.Run(0.5f);
		Assert.Equal(game.yellow, game.progressBar.renderer.material.color);
		Host.Run(0.2f);
		Assert.Equal(game.red, game.progressBar.renderer.material.color);
		Assert.False(One<GameController>().IsGameOver());
		Host.Run(0.6f);
		Assert.True(One<GameController>().IsGameOver());
		Host.Step(2);
		Assert.EndsWith(" 1", One<IngameMenu>().gameOverText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OnAPhoneAFingerDragsAPattyToTheGrill()
	{
		Load(() => Host.platform = RuntimePlatform.Android);
		BurgerGameBurger patty = At<BurgerGameBurger>(BurgerLevel.Patty);
		// Keeping fingerId 3 across frames makes one continuing touch; clearing the list lifts the
		// finger.
		Host.touches.Add(new Touch { fingerId = 3, position = Scene.OnScreen(BurgerLevel.Patty) });
		Host.Step(2);
		Host.touches[0] = new Touch { fingerId = 3, position = Scene.OnScreen(Grill) };
		Host.Step(3);
		// Mid-drag, the patty follows the finger in x to three decimals.
		Assert.Equal(Grill.x, patty.transform.position.x, 3);
		Host.touches.Clear();
		Host.Step(2);
		Assert.Equal(new Vector3(Grill.x, 1, Grill.z), patty.transform.position);
		Assert.True(One<BurgerGameGrill>().occupied);
		Assert.Empty(Host.errors);
	}

	/// <summary>Moves to the belt (or back) through the switch button.</summary>
	static void ToBelt()
	{
		// The switch moves the camera between x 0 and x 20, as the belt test asserts, and 0.25 s
		// lets the move finish.
		Scene.ClickAt(One<BackAndForwardButton>().transform.position);
		Host.Run(0.25f);
	}

	static void Click(Component item, int times)
	{
		for (int i = 0; i < times; i++) Scene.ClickAt(item.transform.position);
	}

	/// <summary>Holds the mouse on the bun and moves it 0.9 down, up, down and up, a quarter second each.</summary>
	static void Saw(BurgerPrepBun bun)
	{
		// The saw starts 0.25 to the right of the bun's centre.
		Vector3 at = bun.transform.position + new Vector3(0.25f, 0, 0);
		Host.mousePosition = Scene.OnScreen(at);
		Host.Step();
		Host.mouseButtons[0] = true;
		for (int i = 0; i < 60; i++)
		{
			// i / 15 is integer division, so the sign flips every 15 frames: frames 0–14 move
			// -0.06, frames 15–29 move +0.06, and so on. That gives 15·0.06 = 0.9 per stroke and
			// four strokes in 60 frames.
			at.z += i / 15 % 2 == 0 ? -0.06f : 0.06f;
			Host.mousePosition = Scene.OnScreen(at);
			Host.Step();
		}
		Host.mouseButtons[0] = false;
		Host.Step();
	}

	[Fact]
	public void PreparedItemsReachingTheBeltEndAreBanked()
	{
		// An empty patty stock makes the one banked patty show as 1x.
		Load(() => One<BurgerCookingGame>().startingBurgers = 0);
		ToBelt();
		Assert.Equal(20, Camera.main.transform.position.x);
		BurgerPrepBurger ball = One<BurgerPrepBurger>();
		Click(ball, 3);
		Assert.True(Shown(ball.burgerFlat) && !Shown(ball.burgerBall));
		// Three clicks flatten the ball and double its scale.
		Assert.Equal(new Vector3(2, 2, 2), ball.transform.localScale);
		BurgerPrepBun bun = One<BurgerPrepBun>();
		Saw(bun);
		// After sawing, the whole bun's renderer hides and its first part shows.
		Assert.True(Shown(bun.burgerParts[0]) && !bun.renderer.enabled);
		BurgerPrepVegetable[] vegetables = Object.FindObjectsOfType(typeof(BurgerPrepVegetable)).Cast<BurgerPrepVegetable>().ToArray();
		BurgerPrepVegetable onion = vegetables.First(v => v.vegetableType == BurgerPrepVegetable.VegetableType.Onion);
		Click(onion, 2);
		Click(vegetables.First(v => v != onion), 1);
		Assert.NotEqual(onion.transform.position, onion.vegetableParts[1].position);
		// 1.5 s carries the items to the belt end. There they are banked, and the ball is
		// deactivated and reset to its round look at scale 1.
		Host.Run(1.5f);
		Assert.False(ball.gameObject.active);
		Assert.True(Shown(ball.burgerBall) && !Shown(ball.burgerFlat) && ball.transform.localScale == Vector3.one);
		Assert.Equal(new[] { "1x", "6x", "5x", "3x" }, new[] { Count("Burgers"), Count("Buns"), Count("Onions"), Count("Tomatos") });
		ToBelt();
		Assert.Equal(0, Camera.main.transform.position.x);
		// Back in the kitchen, a patty sits on the dispenser spot, unlike at the empty-stock
		// start.
		Assert.True((At<BurgerGameBurger>(BurgerLevel.Patty).transform.position - BurgerLevel.Patty).magnitude < 0.01f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UnfinishedPattiesAndBunsAreNotBanked()
	{
		Load();
		ToBelt();
		// Two clicks, one short of the three that flatten the ball, and a single click on the bun
		// instead of a saw.
		Click(One<BurgerPrepBurger>(), 2);
		Click(One<BurgerPrepBun>(), 1);
		Host.Run(2);
		Assert.Equal(new[] { "2x", "4x" }, new[] { Count("Burgers"), Count("Buns") });
		Assert.Empty(Host.errors);
	}
}
