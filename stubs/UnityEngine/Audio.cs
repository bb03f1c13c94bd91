// A plain stand-in for the Unity engine API (not Unity itself): audio sources that keep time but make no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute, loop;
		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }
		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
	}
}
