// Stand-in for UnityEngine.MeshFilter: the mesh of a renderer. Reading mesh gives this filter its
// own copy of the shared mesh the first time, as in Unity.
using System;

namespace UnityEngine
{
	public partial class MeshFilter : Component
	{
		[NonSerialized] private Mesh instance;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh != instance)
				{
					instance = sharedMesh.Copy();
					sharedMesh = instance;
				}
				return sharedMesh;
			}
			set
			{
				instance = value;
				sharedMesh = value;
			}
		}
	}
}
