// Stand-in for the Unity engine (UnityEngine.AudioSource): plays by counting time against the clip's length in
// the Host loop (wrapping when looping, stopping at the end otherwise); PlayOneShot calls are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>Every PlayOneShot: the clip and its volume scale.</summary>
		public readonly List<KeyValuePair<AudioClip, float>> OneShots = new List<KeyValuePair<AudioClip, float>>();

		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) { OneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }

		/// <summary>Advances a playing source by dt seconds (Host.Step).</summary>
		internal void Advance(float dt)
		{
			if (!isPlaying || !isActiveAndEnabled) return;
			if (clip == null) { Stop(); return; }
			time += dt;
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length;
			else Stop();
		}
	}
}
