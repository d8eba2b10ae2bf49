// Stand-in for UnityEngine.AudioSource: plays nothing; isPlaying is true from Play to Stop.
using System;

namespace UnityEngine
{
	public partial class AudioSource : Behaviour
	{
		[NonSerialized] private bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && clip != null; }
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
