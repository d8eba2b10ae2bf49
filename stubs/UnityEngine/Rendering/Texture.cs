// Stand-in for UnityEngine.Texture: a blank image of a given size.

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
