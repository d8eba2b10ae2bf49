/*
 * Visual side of a vehicle: once its vehicle is set it gathers every child mesh renderer and, when
 * deformation is on, adds a MeshDeformer to each listed body mesh, copying the radius, noise and
 * max-deform settings into it.
 */
using UnityEngine;

namespace ZalvaTor.Props.Vehicles.BaseVehicle.Components
{
	public abstract class VehicleVisuals : VehicleComponent
	{
		public MeshRenderer[] MeshRenderers { get; protected set; }
		public MeshFilter[] BodyMeshes;
		/// <summary>
		/// VehicleDamage.AddPart also checks this flag and copies these three settings into
		/// deformers it adds to parts.
		/// </summary>
		public bool DeformMeshes = false;
		public float DeformRadius = 0.4f;
		public float DeformNoise = 0.005f;
		public float MaxDeform = 0.2f;
		protected MeshDeformer[] meshDeformers;

		protected override void OnVehicleSet()
		{
			base.OnVehicleSet();

			// Grab all children mesh renderers.
			MeshRenderers = GetComponentsInChildren<MeshRenderer>();

			// Deformation.
			if (DeformMeshes)
			{
				if (BodyMeshes.Length == 0)
				{
					Debug.LogWarning("Meshes not set in car visuals for car " + name + ".");
				}
				else
				{
					// Slots stay null for missing mesh filters, so meshDeformers keeps the same
					// indices as BodyMeshes.
					meshDeformers = new MeshDeformer[BodyMeshes.Length];
					for (int m = 0; m < BodyMeshes.Length; ++m)
					{
						MeshFilter meshFilter = BodyMeshes[m];
						if (meshFilter == null)
						{
							Debug.LogWarning("Missing body mesh reference for car " + name + ". ", this);
							continue;
						}

						MeshDeformer meshDeformer = meshFilter.gameObject.AddComponent<MeshDeformer>();
						meshDeformer.DeformNoise = DeformNoise;
						meshDeformer.DeformRadius = DeformRadius;
						meshDeformer.MaxDeform = MaxDeform;

						meshDeformers[m] = meshDeformer;
					}
				}
			}
		}
	}
}
