// Stand-in for UnityEngine.Material: a blank holder of a colour and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Material : Object
	{
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color { get; set; } = Color.white;

		public Material(Shader shader)
		{
		}

		// A copy of source, as Renderer.material makes.
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}
	}
}
