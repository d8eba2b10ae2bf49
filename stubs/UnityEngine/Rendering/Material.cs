// Stand-in for UnityEngine.Material: a blank holder of a shader, a colour, a texture and float
// properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Material : Object
	{
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// A copy of source, as Renderer.material makes.
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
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
