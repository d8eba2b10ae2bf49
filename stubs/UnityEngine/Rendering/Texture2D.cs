// Stand-in for UnityEngine.Texture2D: a blank 2D image; no pixels are kept.

namespace UnityEngine
{
	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
