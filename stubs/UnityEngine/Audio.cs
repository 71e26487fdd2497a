// Stand-in for the engine's (Unity's) audio: sources play their clips for the clip's length (in real
// time, as sound is not slowed by Time.timeScale); nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Set by the host, which makes the placeholder clips.
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float delay, oneShotLeft, lastRealtime = -1;
		AudioClip mClip;

		// Another clip stops the one playing.
		public AudioClip clip { get { return mClip; } set { if (value != mClip) Stop(); mClip = value; } }
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		// Playback position in seconds; set before Play to start part way.
		public float time { get; set; }
		public bool isPlaying { get { return playing || oneShotLeft > 0; } }

		public void Play() { Play(0); }

		// delay is in samples at 44100 Hz.
		public void Play(ulong delay)
		{
			if (playing) time = 0; // playing again restarts
			playing = clip != null;
			this.delay = delay / 44100f;
		}

		public void Stop() { playing = false; time = 0; delay = 0; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShotLeft = System.Math.Max(oneShotLeft, clip.length);
		}

		internal override void EngineTick()
		{
			float now = Time.realtimeSinceStartup, dt = lastRealtime < 0 ? 0 : now - lastRealtime;
			lastRealtime = now;
			if (!enabled) { playing = false; oneShotLeft = 0; return; }
			oneShotLeft = System.Math.Max(oneShotLeft - dt, 0);
			if (!playing) return;
			float used = System.Math.Min(delay, dt);
			delay -= used;
			time += dt - used;
			float len = clip != null ? clip.length : 0;
			if (time < len) return;
			if (!loop || clip == null) Stop();
			else if (len > 0) time %= len;
		}
	}
}
