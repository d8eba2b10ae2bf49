// Stand-in for UnityEngine.AudioSource: plays nothing; isPlaying is true from Play on.
using System;

namespace UnityEngine
{
	public partial class AudioSource : Behaviour
	{
		[NonSerialized] private bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get { return playing && clip != null; }
		}

		public void Play()
		{
			playing = true;
		}
	}
}
