// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine, not available here): plays nothing; a video ends as soon
// as Play is called, raising loopPointReached at once.
using System;

namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public VideoClip() { }
	}

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public VideoPlayer() { }

		public event EventHandler loopPointReached;

		public string url { get; set; }
		public VideoClip clip { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool isLooping { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			if (!isLooping)
			{
				isPlaying = false;
			}
			if (loopPointReached != null)
			{
				loopPointReached(this);
			}
		}

		public void Stop() { isPlaying = false; }
	}
}
