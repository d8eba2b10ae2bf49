// Stand-in for UnityEngine.MeshRenderer: a renderer whose bounds are those of its MeshFilter's mesh.

namespace UnityEngine
{
	public partial class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null && filter.sharedMesh != null ? Bounds.Around(transform, filter.sharedMesh.bounds) : base.bounds;
			}
		}
	}
}
