using UnityEngine;
using ZalvaTor.Core;

namespace ZalvaTor.Audio
{
	/// <summary>
	/// Holds the master volume of all sound.
	/// </summary>
	public class AudioManager : Manager<AudioManager>
	{
		/// <summary>
		/// Volume of all sound, from 0 (muted) to 1.
		/// </summary>
		public float Volume
		{
			get { return AudioListener.volume; }
			set { AudioListener.volume = value; }
		}
	}
}
