using UnityEngine;

public class OptionsMenuBehaviour : MonoBehaviour
{
	//GUI
	public GUISkin skin;
	public float originalWidth = 800;
	public float originalHeight = 600;
	
	//sound settings
	public AudioClip onMenuButtonSound;
	public float onMenuButtonVolume;
	
	//buttons
	public ButtonBehaviour soundIncreaseButton;
	public ButtonBehaviour soundDecreaseButton;
	public ButtonBehaviour musicIncreaseButton;
	public ButtonBehaviour musicDecreaseButton;

	// sound settings nodes	
	public Transform soundNode;
	public Transform soundMin;
	public Transform soundMax;
	
	// music setting nodes	
	public Transform musicNode;
	public Transform musicMin;
	public Transform musicMax;
	
	protected AudioController audioController;
	
	// Use this for initialization
	private void Start () 
	{
		audioController = ESUtilities.GetObjectOfType<AudioController>(false);
		
		// Each button steps its volume by 0.25, which is four steps from 0 to 1.
		soundIncreaseButton.RegisterActivateCallback(OnSoundIncrease);
		soundDecreaseButton.RegisterActivateCallback(OnSoundDecrease);
		musicIncreaseButton.RegisterActivateCallback(OnMusicIncrease);
		musicDecreaseButton.RegisterActivateCallback(OnMusicDecrease);
		
		// Will only be relevant the first time the menu loads, but it constitutes a clean way for the node positions to be initialized upon load
		soundNode.transform.position = Vector3.Lerp(soundMin.transform.position, soundMax.transform.position, Mathf.Clamp01(audioController.audioVolume));
		
		// Will only be relevant the first time the menu loads, but it constitutes a clean way for the node positions to be initialized upon load
		musicNode.transform.position = Vector3.Lerp(musicMin.transform.position, musicMax.transform.position, Mathf.Clamp01(audioController.musicVolume));
	}
	
	// Callbacks
	public void OnSoundIncrease()
	{
		// The stored volume itself is not clamped here; only the node position is clamped to 0..1,
		// so repeated clicks can push the value past the ends.
		audioController.audioVolume += 0.25f;
		audioController.PlaySound(onMenuButtonSound, onMenuButtonVolume);
		soundNode.transform.position = Vector3.Lerp(soundMin.transform.position, soundMax.transform.position, Mathf.Clamp01(audioController.audioVolume));
	}
	
	public void OnSoundDecrease()
	{
		audioController.audioVolume -= 0.25f;
		// The click sound plays after the change, so it uses the new volume.
		audioController.PlaySound(onMenuButtonSound, onMenuButtonVolume);
		soundNode.transform.position = Vector3.Lerp(soundMin.transform.position, soundMax.transform.position, Mathf.Clamp01(audioController.audioVolume));
	}
	
	public void OnMusicIncrease()
	{
		audioController.musicVolume += 0.25f;
		audioController.PlaySound(onMenuButtonSound, onMenuButtonVolume);
		musicNode.transform.position = Vector3.Lerp(musicMin.transform.position, musicMax.transform.position, Mathf.Clamp01(audioController.musicVolume));
	}
	
	public void OnMusicDecrease()
	{
		audioController.musicVolume -= 0.25f;
		audioController.PlaySound(onMenuButtonSound, onMenuButtonVolume);
		musicNode.transform.position = Vector3.Lerp(musicMin.transform.position, musicMax.transform.position, Mathf.Clamp01(audioController.musicVolume));
	}

	private void OnGUI()
	{	}
	
}
