// Stand-in for UnityEngine.AudioClip and AudioSource (Unity engine): plain state, nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	/// <summary>
	/// Clips have no length here, so a source plays until it is stopped.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		float _volume = 1f;

		public AudioClip clip { get; set; }

		/// <summary>
		/// Clamped to 0..1, as in Unity.
		/// </summary>
		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Without a clip nothing plays, as in Unity.
		/// </summary>
		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
