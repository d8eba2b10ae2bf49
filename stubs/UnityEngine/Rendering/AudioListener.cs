// Stand-in for UnityEngine.AudioListener: the global volume of all sound.

namespace UnityEngine
{
	public partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
