// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: holders of the clip and settings; no sound is played.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float m_Length;

		// A silent clip (the placeholder for audio that is not here).
		internal AudioClip() { }

		public float length { get { return m_Length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { isPlaying = true; }
	}
}
