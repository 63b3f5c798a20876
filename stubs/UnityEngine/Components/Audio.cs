// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener and UnityEngine.Audio.AudioMixerGroup (Unity engine,
// not available here): no sound is made; a source reports playing from Play until its clip's length has passed.
using System;

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup() { }
	}
}

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { }

		/// <summary>
		/// Settable here, where Unity's clip length is read-only and comes from the audio data.
		/// </summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_End;

		public AudioSource() { }

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying { get { return m_Playing && (loop || Time.unscaledTime <= m_End); } }

		public void Play()
		{
			m_Playing = true;
			m_End = Time.unscaledTime + (clip != null ? clip.length / Math.Max(Math.Abs(pitch), 0.01f) : 0f);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			float end = Time.unscaledTime + (clip != null ? clip.length : 0f);
			m_End = isPlaying ? Math.Max(m_End, end) : end;
			m_Playing = true;
		}
		public void Stop() { m_Playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public AudioListener() { }

		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
