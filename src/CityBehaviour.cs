/*
 * Tracks a city's health, playing a bite sound and effect when a living city is damaged and hiding
 * one building mesh at each health threshold reached.
 */
using UnityEngine;

public class CityBehaviour : MonoBehaviour 
{
	public AudioClip onBiteSound;
	public float onBiteVolume;
	public MeshRenderer[] buildings;
	public HamburgerExplosionBehaviour hamburgerExplosion;
	public int health = 3;

	// Use this for initialization
	protected virtual void Start () 
	{
	
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
	
	}

	public virtual void Damage(int damage)
	{
		// Checked before subtracting, so the killing blow still plays the sound and effect, but
		// later hits on a dead city do not.
		if(IsAlive ())
		{
			ESUtilities.GetObjectOfType<AudioController>(false).PlaySound(onBiteSound, onBiteVolume);
			hamburgerExplosion.PlayEffect();
		}
		
		health -= damage;
		if(health <= 2)
		{
			buildings[0].enabled = false;
		}
		if (health <= 1)
		{
			buildings[1].enabled = false;
		}
		if(health <= 0)
		{
			buildings[2].enabled = false;
		}
	}
	
	public virtual bool IsAlive()
	{
		return health > 0;
	}
}
