using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OrderBehaviour : GenericGameBehaviour
{
	public float scrollSpeed = 0.1f;
	
	public Vector3 offset;
	
	
	public AudioClip onBurgerDoneSound;
	public AudioClip onConsumerAngrySound;
	public float onBurgerDoneVolume;
	public float onConsumerAngryVolume;
	
	private GUIText gui;

	private List<BurgerBehaviour.BurgerState> targetStates;

	public Transform miniRare;
	public Transform miniMedium;
	public Transform miniWellDone;

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		gui = GetComponentInChildren<GUIText>();
		targetStates = new List<BurgerBehaviour.BurgerState>();
		GenerateOrder();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update () 
	{
		base.Update();
		transform.Translate(new Vector3(scrollSpeed, 0) * Time.deltaTime);
		// ExecuteInEditMode means this also runs in the editor, so gameController must be set
		// there as well.
		if (gameController.IsGameOver(true))
		{
			DestroyGameBehaviour();
		}
		UpdateText();
	}
	
	
	/// <summary>
	/// Updates the text's position.
	/// </summary>
	public void UpdateText()
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(transform.position + offset);
		pos.z = 0;
		pos.Scale(new Vector3(1f/Screen.width, 1f/Screen.height, 1));
		gui.transform.position = pos;
		string result = "Order:\n";
		foreach(var state in targetStates)
		{
			result += " - " + state.ToString() + "\n";
		}
		gui.text = result;
	}

	/// <summary>
	/// Listens to mouse clicks to check if it is a valid delivery!
	/// </summary>
	public override void HandleClickPressed ()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("Target");
		BurgerTargetBehaviour target = obj.GetComponent<BurgerTargetBehaviour>();
	
		// Copies are matched so that a failed delivery leaves the order and the target list
		// unchanged.
		List<BurgerBehaviour.BurgerState> currState = new List<BurgerBehaviour.BurgerState>(targetStates);
		List<BurgerBehaviour> burgers = new List<BurgerBehaviour>(target.activeBurgers);
	
		// Each call removes one matching pair, and the loop repeats until no pair remains.
		while(CheckLists(currState, burgers)){}
	
		if(currState.Count == 0)
		{
			// On success every burger on the target is destroyed, including burgers that were not
			// part of the order.
			foreach(var burger in target.activeBurgers)
			{
				Destroy(burger.gameObject);
			}
			DestroyGameBehaviour();
			scoreManager.AddScore(10);
			AudioController ac2= ESUtilities.GetObjectOfType<AudioController>();	
			ac2.PlaySound(onBurgerDoneSound, onBurgerDoneVolume);
		}
		else
		{
			AudioController ac = ESUtilities.GetObjectOfType<AudioController>();	
			ac.PlaySound(onConsumerAngrySound, onConsumerAngryVolume);
		}
	}
	
	/// <summary>
	/// Generates the order.
	/// </summary>
	private void GenerateOrder()
	{
		int dim = 4;
		// The upper bound is exclusive, so this picks 1 to 3: Rare, Medium or WellDone, never Raw
		// or Burned.
		int num = Random.Range(1, dim);
		BurgerBehaviour.BurgerState state = (BurgerBehaviour.BurgerState)num;
		targetStates.Add(state);
		switch(state)
		{
		case BurgerBehaviour.BurgerState.Rare:
			miniRare.renderer.enabled = true;
			break;
		case BurgerBehaviour.BurgerState.Medium:
			miniMedium.renderer.enabled = true;
			break;
		case BurgerBehaviour.BurgerState.WellDone:
			miniWellDone.renderer.enabled = true;
			break;
		}
	}
	
	/// <summary>
	/// Removes one matching pair of state and burger from the lists.
	/// </summary>
	/// <returns>
	/// True if a matching pair was found and removed.
	/// </returns>
	/// <param name='stateList'>
	/// The ordered states.
	/// </param>
	/// <param name='burgerList'>
	/// The delivered burgers.
	/// </param>
	private bool CheckLists(List<BurgerBehaviour.BurgerState> stateList, List<BurgerBehaviour> burgerList)
	{
		foreach(var current in stateList)
		{
			foreach(var b in burgerList)
			{
				if(b.IsBurgerState(current))
				{
					stateList.Remove(current);
					burgerList.Remove(b);
					// Removing an item during a foreach would invalidate the enumerator, so the
					// method returns at once.
					return true; // we exit from the iteration as we can't keep with the iteration validly
				}
			}
		}
		return false;
	}
}
