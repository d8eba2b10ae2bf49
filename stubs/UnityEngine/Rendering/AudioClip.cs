// Stand-in for UnityEngine.AudioClip: a blank sound.

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
	}
}
