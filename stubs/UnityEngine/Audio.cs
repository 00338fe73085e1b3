// Engine stand-in: audio is not played; sources, clips and the listener keep their state.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public AudioClip lastPlayed;
		public float lastOneShotVolume;
		[System.NonSerialized] float started = -1;

		/// <summary>True from Play until Stop or until its clip has played through.</summary>
		public bool isPlaying
		{
			get { return started >= 0 && (clip == null || Time.realtimeSinceStartup - started < clip.length / Mathf.Abs(pitch)); }
		}
		public void Play()
		{
			started = Time.realtimeSinceStartup;
			lastPlayed = clip;
		}
		public void Stop() { started = -1; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			lastPlayed = clip;
			lastOneShotVolume = volumeScale;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop;
		[System.NonSerialized] float started = Time.time;

		/// <summary>It plays from its creation on (play on awake) for its duration, or on while it loops.</summary>
		public bool isPlaying { get { return loop || Time.time - started < duration; } }
	}
}
