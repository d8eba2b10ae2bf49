// Stand-in for UnityEngine.Mesh: vertex and triangle arrays; arrays are copied in and out as in
// Unity.
using System;

namespace UnityEngine
{
	public partial class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private int[] m_Triangles = new int[0];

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

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); }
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

		// Each vertex normal is the normalized sum of its triangles' area-weighted normals.
		public void RecalculateNormals()
		{
			Vector3[] result = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i];
				int b = m_Triangles[i + 1];
				int c = m_Triangles[i + 2];
				Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				result[a] += n;
				result[b] += n;
				result[c] += n;
			}
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = result[i].normalized;
			}
			m_Normals = result;
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Triangles = m_Triangles, bounds = bounds };
		}
	}
}
