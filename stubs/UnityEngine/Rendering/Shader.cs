// Stand-in for UnityEngine.Shader: a named shader; nothing is compiled or drawn.

namespace UnityEngine
{
	public partial class Shader : Object
	{
		private Shader()
		{
		}
	}
}
