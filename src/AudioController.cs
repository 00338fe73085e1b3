using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent audio singleton: loads saved volumes, cross-fades music per scene and plays sound
/// effects scaled by audioVolume.
/// </summary>
public class AudioController : MonoBehaviour {
	protected float prevMusicVolume;
	public float audioVolume = 1, musicVolume = 1;
	public AudioSource audioAudioSource,
		menuMusicAudioSource,
		ingameMusicAudioSource,
		tutorialMusicAudioSource;
	private AudioSource currentlyPlayingMusic;
	protected bool inMenu = true;
	protected static readonly string key = "AUDIO_CONTROLLER_VOLUME";
	private bool victorySongPlayed;
	private GameController gameController; 

	void Awake() {
		// Defaults to half volume when no saved value exists.
		this.audioVolume = PlayerPrefs.GetFloat(key + "_Audio", 0.5f);
		this.musicVolume = PlayerPrefs.GetFloat(key + "_Music", 0.5f);
		this.menuMusicAudioSource.Stop();
		this.ingameMusicAudioSource.Stop();
		this.tutorialMusicAudioSource.Stop();
	}

	// Use this for initialization
	void Start () {
		// Duplicate controllers arriving with a new scene remove themselves so the first one keeps
		// its music playing.
		DontDestroyOnLoad(this.gameObject);
		if (ESUtilities.GetObjectOfType<AudioController>(false) != this) {
			DestroyImmediate(this.gameObject);
			return;
		}
		this.gameController = null;
		this.gameController = ESUtilities.GetObjectOfType<GameController>(false);
		this.menuMusicAudioSource.volume = musicVolume;
		this.ingameMusicAudioSource.volume = musicVolume;
		this.tutorialMusicAudioSource.volume = musicVolume;
		this.prevMusicVolume = musicVolume;	
		this.CrossFadeMusic();
	}
	
	// Update is called once per frame
	void Update () {
		audioVolume = Mathf.Clamp01(audioVolume);
		musicVolume = Mathf.Clamp01(musicVolume);
		// Only the menu source follows live volume changes; the other sources are set during
		// cross-fades.
		if (prevMusicVolume != musicVolume) {
			menuMusicAudioSource.volume = musicVolume;
			prevMusicVolume = musicVolume;
		}
		if (gameController) {
			if (gameController.IsGameOver(false)) {
				if (!this.victorySongPlayed) {
					PlayVictorySong();
					this.victorySongPlayed = true;
				}
			}
		}
	}
	
	public void PlaySound(AudioClip clip, float volume = 1) {
		if (clip != null) {
			audioAudioSource.PlayOneShot(clip, volume * audioVolume);
		}
	}
	
	public void OnLevelWasLoaded(int level) {
		this.victorySongPlayed = false;
		// Volumes are saved on every scene change, not when they are changed.
		PlayerPrefs.SetFloat(key + "_Audio", this.audioVolume);
		PlayerPrefs.SetFloat(key + "_Music", this.musicVolume);
		this.gameController = null;
		this.gameController = ESUtilities.GetObjectOfType<GameController>(true);
		if (this.gameController) {
			print("game controller found in level: " + Application.loadedLevelName);
		}
		else {
			print ("game controller NOT found in level: " + Application.loadedLevelName);
		}
		this.CrossFadeMusic();
	}

	public void CrossFadeMusic() {
		// If loading level, do nothing (proxy)
		if (Application.loadedLevelName.ToLower().Contains("proxy")) {
			return;
		}
		// Play menu music if in the main menu scene
		else if (Application.loadedLevelName.ToLower().Contains("mainmenu")) {
			StartCoroutine(CrossFadeMusicCo(this.currentlyPlayingMusic, menuMusicAudioSource));
			
		}
		// Play tutorial music if in the tutorial scene
		else if (Application.loadedLevelName.ToLower().Contains("tutorial")) {
			StartCoroutine(CrossFadeMusicCo(this.currentlyPlayingMusic, tutorialMusicAudioSource));
		}
		// Play ingame music otherwise
		else {
			StartCoroutine(CrossFadeMusicCo(this.currentlyPlayingMusic, ingameMusicAudioSource));
		}		
	}
	
	public void PlayVictorySong() {
		print("playing victory song!");
		StartCoroutine(CrossFadeMusicCo(this.currentlyPlayingMusic, tutorialMusicAudioSource));
	}
	
	protected IEnumerator CrossFadeMusicCo(AudioSource currentlyPlaying, AudioSource toBePlaying) {
		// If the currently playing and to be played music are the same, do nothing
		if (currentlyPlaying != toBePlaying) {
			// Start playing the new music
			toBePlaying.Stop();
			// Restarts the target from the beginning even if it was already playing.
			toBePlaying.Play();
			// Amount of time that it takes to cross fade
			float crossFadeTime = 0.35f;
			// Time that that cross fade has lasted so far
			float time = 0;
			// What is the current time when starting the cross fade?
			float startTime = Time.realtimeSinceStartup;
			// While the cross fade hasn't finished...
			while (time < crossFadeTime) {
				// Real time keeps the fade running when timeScale is 0; factor is held at 1 on the
				// last step.
				time = Time.realtimeSinceStartup - startTime;
				float factor = Mathf.Min(time / crossFadeTime, 1f);
				if (currentlyPlaying) {
					currentlyPlaying.volume = musicVolume * (1f - factor);
				}
				toBePlaying.volume = musicVolume * factor;
				yield return null;
			}
			if (currentlyPlaying) {
				currentlyPlaying.Stop();
			}
			// Recorded only after the fade completes, so a second fade started mid-way sees the
			// previous track as current.
			this.currentlyPlayingMusic = toBePlaying;
			yield return null;
		}
	}
}
