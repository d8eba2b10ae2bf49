// Stand-in for UnityEngine.Physics.CapsuleCast (added by G4): sweeps a capsule against the world
// bounds of enabled colliders.

namespace UnityEngine
{
	public static partial class Physics
	{
		// The nearest enabled collider, on an active object in the mask, whose world bounds grown by
		// the radius are entered within maxDistance by a ray from either end or the middle of the
		// capsule's segment. Colliders the capsule starts in are not hit, as in Unity.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3[] origins = { point1, (point1 + point2) * 0.5f, point2 };
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!Hittable(collider, layerMask))
				{
					continue;
				}
				Bounds grown = new Bounds(collider.bounds.center, collider.bounds.size + Vector3.one * (radius * 2f));
				if (grown.Contains(origins[0]) || grown.Contains(origins[1]) || grown.Contains(origins[2]))
				{
					continue;
				}
				foreach (Vector3 origin in origins)
				{
					Ray ray = new Ray(origin, direction);
					float distance;
					if (!grown.IntersectRay(ray, out distance) || distance > maxDistance || (found && distance >= hitInfo.distance))
					{
						continue;
					}
					Vector3 point = collider.ClosestPointOnBounds(ray.GetPoint(distance));
					hitInfo = new RaycastHit { point = point, distance = distance, collider = collider, normal = FaceNormal(collider.bounds, point) };
					found = true;
				}
			}
			return found;
		}
	}
}
