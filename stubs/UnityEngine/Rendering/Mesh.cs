// Stand-in for UnityEngine.Mesh: a vertex array, copied in and out as in Unity, and its bounds;
// nothing is drawn, so no triangles or normals are kept.

namespace UnityEngine
{
	public partial class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];

		public Bounds bounds { get; set; }

		// Setting the vertices recalculates the bounds.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		// No normals are kept (see above).
		public void RecalculateNormals()
		{
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, bounds = bounds };
		}
	}
}
