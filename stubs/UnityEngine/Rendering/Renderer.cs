// Stand-in for UnityEngine.Renderer: draws nothing; holds enabled, a material and world bounds.
// Reading material gives this renderer its own copy of the shared one, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		private Material m_Material;
		[NonSerialized] private List<Material> instances = new List<Material>();

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// The world box around what is drawn; a bare renderer is a point at its transform.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		// Replaces the shared material by this renderer's own copy, once.
		public Material material
		{
			get
			{
				if (m_Material != null && !instances.Contains(m_Material))
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					instances.Add(m_Material);
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				instances.Add(value);
			}
		}
	}
}
