/*
 * Plays collision sounds for a golf ball. The put sound plays once, on the first contact with an
 * object tagged Target. The hit sound plays on every contact with objects tagged Geometry or
 * GameplayElement.
 */
using UnityEngine;

public class GolfBallBehaviour : GenericGameBehaviour
{
	//Sound
	public AudioClip onPutSound;
	public float onPutVolume = 1.0f;	
	public AudioClip onHitSound;
	public float onHitVolume = 1.0f;
	
	/// <summary>
	/// Stays true after the first Target contact, so later Target hits are silent; nothing here
	/// resets it.
	/// </summary>
	public bool ballPut = false;
	
	public override void OnCollisionEnter (Collision collision)
	{
		base.OnCollisionEnter(collision);
		
		if(collision.gameObject.tag == "Target")
		{
			if(!ballPut)
			{
				ballPut = true;
				ESUtilities.GetObjectOfType<AudioController>(activeOnly: false).PlaySound(onPutSound, onPutVolume);
			}
		}
		else if(collision.gameObject.tag == "Geometry" || collision.gameObject.tag == "GameplayElement")
		{
			ESUtilities.GetObjectOfType<AudioController>(activeOnly: false).PlaySound(onHitSound, onHitVolume);
		}
	}
	
}
