// Stand-in for UnityEngine.Renderer: draws nothing; holds enabled, materials and world bounds.
// Reading material gives this renderer its own copy of the shared one, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		private Material[] m_Materials = new Material[0];
		[NonSerialized] private List<Material> instances = new List<Material>();

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// The world box around what is drawn; a bare renderer is a point at its transform.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set
			{
				sharedMaterial = value;
				instances.Add(value);
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Instance(i);
				}
				return sharedMaterials;
			}
			set
			{
				sharedMaterials = value;
				instances.AddRange(value);
			}
		}

		// Replaces a shared material by this renderer's own copy, once.
		private Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m != null && !instances.Contains(m))
			{
				m = new Material(m) { name = m.name + " (Instance)" };
				m_Materials[i] = m;
				instances.Add(m);
			}
			return m;
		}
	}
}
