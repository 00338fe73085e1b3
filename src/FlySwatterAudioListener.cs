using UnityEngine;

[RequireComponent( typeof( AudioListener ) )]
public class FlySwatterAudioListener : MonoBehaviour
{
	public bool audioEnabled = false;
	private float _volume = 1;

	public float volume
	{
		get
		{
			return _volume;
		}
		set
		{
			// Out-of-range input is clamped, e.g. 1.5 becomes 1.
			_volume = Mathf.Clamp01( value );
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if( audioEnabled )
		{
			AudioListener.volume = _volume;
		}
		else
		{
			// Muting leaves _volume intact for re-enabling.
			AudioListener.volume = 0;
		}
	}
}
