using UnityEngine;

namespace ZalvaTor.Props
{
	public class MeshDeformer : MonoBehaviour
	{
		/// <summary>
		/// The contact force is relative velocity times 0.12 times 0.2, that is times 0.024. A 10
		/// m/s hit gives a force of 0.24, above the 0.1 threshold.
		/// </summary>
		private const float impactMultiplier = 0.12f;

		public float DeformRadius = 0.35f;
		public float DeformNoise = 0.005f;
		public float MaxDeform = 0.12f;
		private Vector3[] originalMeshVertices;
		private MeshFilter meshFilter;

		private void Awake()
		{
			meshFilter = GetComponent<MeshFilter>();
			if (meshFilter.sharedMesh == null)
			{
				Debug.LogWarning("Disabling MeshDeformer because the associated MeshFilter has no mesh.");
				enabled = false;
				return;
			}

			// Vertex positions are captured at wake as the reference for MaxDeform clamping and
			// for Repair.
			originalMeshVertices = meshFilter.mesh.vertices;
		}

		private void OnCollisionEnter(Collision collision)
		{
			DeformMesh(collision);
		}

		public void DeformMesh(Collision collision)
		{
			// Calculate initial force.
			Vector3 contactForce = collision.relativeVelocity * (impactMultiplier) * 0.2f;

			foreach (ContactPoint contact in collision.contacts)
			{
				DeformMesh(contact, contactForce);
				// Only the first contact point of a collision deforms the mesh.
				break;
			}
		}

		public void DeformMesh(ContactPoint cPoint, Vector3 contactForce)
		{
			DeformMesh(cPoint.point, contactForce);
		}

		private void DeformMesh(Vector3 contactPoint, Vector3 contactForce)
		{
			// Don't deform below a certain speed.
			if (contactForce.magnitude < 0.1F)
			{
				return;
			}

			Transform t = transform;
			Mesh mesh = meshFilter.mesh;
			Vector3[] vertices = mesh.vertices;
			float sqrRadius = DeformRadius * DeformRadius;
			float sqrMaxDeform = MaxDeform * MaxDeform;

			Vector3 hitPoint = transform.InverseTransformPoint(contactPoint);
			Vector3 forceDir = t.InverseTransformDirection(contactForce);

			for (int i = 0; i < vertices.Length; ++i)
			{
				// Check if this vertex is within the radius.
				float sqrMagnitude = (hitPoint - vertices[i]).sqrMagnitude;
				// Displacement falls off linearly from full force at the hit point to zero at
				// DeformRadius, plus random noise.
				if (sqrMagnitude < sqrRadius)
				{
					// Calculate the new vertex.
					Vector3 newVertex = forceDir * (DeformRadius - Mathf.Sqrt(sqrMagnitude)) / DeformRadius + Random.onUnitSphere * DeformNoise;

					// Convert the vertex depending on the direction of the scale of the object.
					newVertex *= Mathf.Sign(t.localScale.z);

					// Apply the new vertex position.
					vertices[i] += newVertex;

					// Check the vertex's distance from the original location of the vertex.
					Vector3 delta = vertices[i] - originalMeshVertices[i];
					// The total offset from the original vertex is capped at MaxDeform, so
					// repeated hits cannot dent deeper than that.
					if (delta.sqrMagnitude > sqrMaxDeform)
					{
						// Normalize it and multiply it by the max distance.
						vertices[i] = originalMeshVertices[i] + delta.normalized * MaxDeform;
					}
				}
			}
			mesh.vertices = vertices;
			mesh.RecalculateNormals();
		}

		[ContextMenu("Repair")]
		public void Repair()
		{
			Mesh mesh = meshFilter.mesh;
			mesh.vertices = originalMeshVertices;
			mesh.RecalculateNormals();
		}
	}
}
