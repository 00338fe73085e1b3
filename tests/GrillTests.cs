/*
 * Builds the grill level inline in Load and drives it with mouse and touch input. Load registers a
 * builder that adds the shared parts, the grill box, the plate and bin triggers, a burger spawner
 * and an order spawner. The burger prefab has five top and five bottom faces, indexed by burger
 * state. Drag, Shows and Start are the input and inspection helpers that the tests share.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scene;
using State = BurgerBehaviour.BurgerState;

/// <summary>
/// Grill and orders: burgers from a BurgerSpawner cook on the "Grill", go to the "Target" plate or
/// the "AlternativeTarget" bin, and a Spawner brings orders.
/// </summary>
public class GrillTests
{
	static readonly Vector3 SpawnPoint = new Vector3(0, 0, -5), Grill = new Vector3(-5, 0, 0), Plate = new Vector3(5, 0, -3), Bin = new Vector3(5, 0, 3);

	static void Load(float orderInterval = 60)
	{
		Scene.Reset();
		Host.RegisterLevel("Grill", () =>
		{
			Scene.Shared<GameController>("Grill");
			GameObject.Find("Cursor").tag = "Cursor";
			GameObject area = Scene.Make("Area");
			area.tag = "Area";
			area.transform.localScale = new Vector3(20, 2, 15);
			Scene.Make("Grill", null, Grill).AddComponent<BoxCollider>().size = new Vector3(6, 1, 6);
			Trigger("Plate", Plate, "Target").AddComponent<BurgerTargetBehaviour>();
			Trigger("Bin", Bin, "AlternativeTarget");
			Transform smoke = Scene.Visual("Smoke");
			Host.MarkPrefab(smoke.gameObject);
			BurgerSpawner burgers = Scene.Make("BurgerSpawner", null, SpawnPoint).AddComponent<BurgerSpawner>();
			burgers.initialWait = 0.1f;
			burgers.prefab = Scene.Prefab<BurgerBehaviour>("Burger", go =>
			{
				go.tag = "GameplayElement";
				go.layer = 8;
				SphereCollider c = go.AddComponent<SphereCollider>();
				c.radius = 0.5f;
				c.isTrigger = true;
				go.AddComponent<Rigidbody>().isKinematic = true;
				BurgerBehaviour b = go.GetComponent<BurgerBehaviour>();
				b.timeToFullyCook = 3;
				// Each face array holds five visuals, and Shows picks one by casting the state to
				// its number.
				b.topTextures = Enumerable.Range(0, 5).Select(i => Scene.Visual("Top" + i, go.transform)).ToArray();
				b.bottomTextures = Enumerable.Range(0, 5).Select(i => Scene.Visual("Bottom" + i, go.transform)).ToArray();
				b.burgerStateChangeParticleSystem = smoke;
				Scene.GuiText("Debug", go.transform);
			}).transform;
			Spawner orders = Scene.Make("OrderSpawner", null, new Vector3(0, 0, 5)).AddComponent<Spawner>();
			orders.transform.localScale = Vector3.zero;
			orders.initialWait = 0.5f;
			// Orders start 0.5 seconds into the game and then come every orderInterval seconds, as
			// the last test checks.
			orders.timeBetweenSpawns = orderInterval;
			orders.prefab = Scene.Prefab<OrderBehaviour>("Order", go =>
			{
				go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
				OrderBehaviour o = go.GetComponent<OrderBehaviour>();
				Scene.GuiText("Text", go.transform);
				o.miniRare = Hidden("MiniRare", go);
				o.miniMedium = Hidden("MiniMedium", go);
				o.miniWellDone = Hidden("MiniWellDone", go);
			}).transform;
		});
		Host.LoadLevel("Grill");
	}

	static GameObject Trigger(string name, Vector3 position, string tag)
	{
		GameObject go = Scene.Make(name, null, position);
		go.tag = tag;
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(3, 1, 3);
		c.isTrigger = true;
		return go;
	}

	static Transform Hidden(string name, GameObject parent)
	{
		Transform t = Scene.Visual(name, parent.transform);
		t.renderer.enabled = false;
		return t;
	}

	static void Start() { Host.Click(new Vector3(400, 300, 0)); }

	/// <summary>Presses at from, moves the mouse to to at once, holds for frames, releases.</summary>
	static void Drag(Vector3 from, Vector3 to, int frames = 2)
	{
		Host.mousePosition = Scene.OnScreen(from);
		// The press lasts one frame at from before the pointer jumps to to. The frames argument
		// sets how long the button is held there before release, and one more frame runs after
		// release.
		Host.mouseButtons[0] = true;
		Host.Step();
		Host.mousePosition = Scene.OnScreen(to);
		Host.Step(frames);
		Host.mouseButtons[0] = false;
		Host.Step();
	}

	/// <summary>The face shown: top is the side up, bottom the side on the grill.</summary>
	static bool Shows(BurgerBehaviour b, bool top, State state) { return (top ? b.topTextures : b.bottomTextures)[(int)state].renderer.enabled; }

	[Fact]
	public void ACookedBurgerOnThePlateFillsTheOrder()
	{
		Load();
		Start();
		Host.Run(0.6f);
		OrderBehaviour order = All<OrderBehaviour>().Single();
		// The order text ends in '- State'; the part after the dash is parsed as the requested
		// state, and the matching mini icon must be shown.
		State state = (State)Enum.Parse(typeof(State), order.GetComponentInChildren<GUIText>().text.Split('-')[1].Trim());
		Assert.True(new[] { null, order.miniRare, order.miniMedium, order.miniWellDone }[(int)state].renderer.enabled);
		BurgerBehaviour burger = All<BurgerBehaviour>().Single();
		Drag(SpawnPoint, Grill);
		// Each side gets the same fraction of the cook time; for example, Medium gets 0.58 times
		// 3, which is 1.74 seconds.
		float seconds = new[] { 0, 0.415f, 0.58f, 0.825f }[(int)state] * burger.timeToFullyCook;
		Host.Run(seconds);
		Assert.True(Shows(burger, false, state) && Shows(burger, true, State.Raw));
		// Only the side on the grill cooks. Clicking flips the burger, so the cooked face comes up
		// and a raw face goes down.
		Scene.ClickAt(burger.transform.position);
		Assert.True(Shows(burger, true, state) && Shows(burger, false, State.Raw));
		Host.Run(seconds);
		Assert.True(burger.IsBurgerState(state));
		Drag(burger.transform.position, Plate);
		Assert.Equal(2, All<BurgerBehaviour>().Length);
		Scene.ClickAt(order.transform.position);
		Assert.Equal(10, (UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager).GetScore());
		Assert.Equal("10", GameObject.Find("Score").GetComponent<TextMesh>().text);
		Assert.False(burger);
		Assert.False(order);
		Assert.Empty(Host.errors);
	}

	// Only the face down cooks; a readyness exactly at a shared band edge takes the earlier band.
	[Theory]
	[InlineData(0.99f, State.Burned)]
	[InlineData(1f, State.WellDone)]
	public void AFullyCookedSideTakesTheBandItsReadynessEndsIn(float wellDoneMax, State expected)
	{
		Load();
		(UnityEngine.Object.FindObjectOfType(typeof(BurgerSpawner)) as BurgerSpawner).prefab.GetComponent<BurgerBehaviour>().percentageWellDoneMax = wellDoneMax;
		// The prefab was changed before this start click, so the burger spawned afterwards carries
		// the new maximum.
		Start();
		Host.Run(0.2f);
		BurgerBehaviour burger = All<BurgerBehaviour>().Single();
		Drag(SpawnPoint, Grill);
		// Running 0.2 seconds past the full cook time leaves the down side fully ready. With the
		// well-done band ending at 0.99 it shows Burned; with the band ending at 1 it shows
		// WellDone.
		Host.Run(burger.timeToFullyCook + 0.2f);
		Assert.True(Shows(burger, false, expected) && Shows(burger, true, State.Raw));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ARawBurgerAngersTheCustomerAndIsTrashedWhenReleasedOverTheBin()
	{
		Load();
		Start();
		Host.Run(0.6f);
		OrderBehaviour order = All<OrderBehaviour>().Single();
		BurgerBehaviour burger = All<BurgerBehaviour>().Single();
		Host.mousePosition = Scene.OnScreen(SpawnPoint);
		Host.mouseButtons[0] = true;
		Host.Run(0.1f);
		// A held press is not yet dragging at 0.1 seconds but is by 0.25, so a drag needs a hold
		// somewhere between the two.
		Assert.False(burger.dragging);
		Host.Run(0.15f);
		Assert.True(burger.dragging);
		Drag(SpawnPoint, Plate);
		BurgerTargetBehaviour target = UnityEngine.Object.FindObjectOfType(typeof(BurgerTargetBehaviour)) as BurgerTargetBehaviour;
		Assert.Equal(new[] { burger }, target.activeBurgers);
		Scene.ClickAt(order.transform.position);
		// A raw burger on the plate does not fill the order: nothing is scored, and both the order
		// and the burger stay.
		Assert.Equal(0, (UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager).GetScore());
		Assert.True(order && burger);
		Drag(Plate, Bin, 10);
		Assert.True(burger);
		Host.Step(2);
		// After release over the bin following 10 held frames, the burger still exists; two frames
		// later it is gone, including from the plate's list.
		Assert.False(burger);
		Assert.Empty(target.activeBurgers);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASecondFingerDragsTheBurgerOntoTheGrill()
	{
		Load();
		Start();
		Host.Run(0.2f);
		Host.platform = RuntimePlatform.Android;
		BurgerBehaviour burger = All<BurgerBehaviour>().Single();
		// On Android, touches replace the mouse. Finger 0 rests away from the burger while finger
		// 1 holds it long enough to start a drag.
		Host.touches.Add(new Touch { fingerId = 0, position = Scene.OnScreen(new Vector3(8, 0, -6)) });
		Host.touches.Add(new Touch { fingerId = 1, position = Scene.OnScreen(SpawnPoint) });
		Host.Run(0.3f);
		Host.touches[1] = new Touch { fingerId = 1, position = Scene.OnScreen(Grill) };
		Host.Step();
		Assert.True((burger.transform.position - Grill).magnitude < 1e-3f);
		// The lifted finger's index is past the remaining touches and is not read again.
		Host.touches.RemoveAt(1);
		Host.Run(1.2f);
		// After 1.2 seconds on the grill, the down side has cooked to Rare.
		Assert.True(Shows(burger, false, State.Rare));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OrdersSpawnOnceTheGameRunsAfterInitialWaitThenEachInterval()
	{
		Load(1);
		Host.Run(1);
		Assert.Empty(All<OrderBehaviour>());
		Start();
		Host.Run(0.4f);
		Assert.Empty(All<OrderBehaviour>());
		Host.Run(0.2f);
		// There are no orders 0.4 seconds after the start, one by 0.6 seconds because of the 0.5
		// initial wait, and a second one interval later.
		Assert.Single(All<OrderBehaviour>());
		Host.Run(1);
		Assert.Equal(2, All<OrderBehaviour>().Length);
		Assert.Empty(Host.errors);
	}
}
