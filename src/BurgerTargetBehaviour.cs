using UnityEngine;
using System.Collections.Generic;

public class BurgerTargetBehaviour : GenericGameBehaviour
{

	public List<BurgerBehaviour> activeBurgers;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		activeBurgers = new List<BurgerBehaviour>();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update ()
	{
		base.Update();
		// Burgers destroyed while on the target never raise a trigger exit, so null entries are
		// purged here.
		activeBurgers.RemoveAll(IsInvalidBurger);
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	public override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		if(other.gameObject.tag == "GameplayElement")
		{
			BurgerBehaviour burger = other.gameObject.GetComponent<BurgerBehaviour>();
			
			// Re-entering without an exit adds a duplicate entry.
			activeBurgers.Add(burger);
		}
	}

	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	public override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		if(other.gameObject.tag == "GameplayElement")
		{

			BurgerBehaviour burger = other.gameObject.GetComponent<BurgerBehaviour>();

			activeBurgers.Remove(burger);
		}
	}

	private static bool IsInvalidBurger(BurgerBehaviour burger)
	{
		return burger == null;
	}

}
