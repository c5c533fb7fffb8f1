// Stand-ins for the Unity engine's audio: clips and sources keep their state and play nothing.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		[SerializeField] internal float m_Length;
		public float length { get { return m_Length; } }
		/// <summary>
		/// These are fixed values here, unlike Unity, which reports the clip's own sample count,
		/// channel count and frequency.
		/// </summary>
		public int samples { get { return 0; } }
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }
	}

	public partial class AudioSource : Behaviour
	{
		float m_StartTime;
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return m_Playing ? Time.time - m_StartTime : 0f; } set { m_StartTime = Time.time - value; } }
		/// <summary>Playing until the clip's length has passed (looping sources until stopped).</summary>
		public bool isPlaying { get { return m_Playing && (loop || (clip != null && Time.time - m_StartTime < clip.length)); } }

		public void Play() { m_Playing = true; m_StartTime = Time.time; }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// This does nothing here, while Unity plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
