// Stand-in for UnityEngine.Physics: ray and capsule casts against the world bounds of enabled
// colliders.

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}

		// The nearest enabled collider, on an active object in the mask, whose world bounds the ray
		// enters within maxDistance. Colliders around the ray's origin are not hit, as in Unity.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (!Hittable(collider, layerMask))
				{
					continue;
				}
				Bounds b = collider.bounds;
				float distance;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance) || distance > maxDistance || (found && distance >= hitInfo.distance))
				{
					continue;
				}
				Vector3 point = ray.GetPoint(distance);
				hitInfo = new RaycastHit { point = point, distance = distance, collider = collider, normal = FaceNormal(b, point) };
				found = true;
			}
			return found;
		}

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

		// Enabled, on an active object, in a layer of the mask.
		private static bool Hittable(Collider collider, int layerMask)
		{
			return collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0;
		}

		// The normal of the box face a point lies on.
		private static Vector3 FaceNormal(Bounds b, Vector3 point)
		{
			Vector3 d = point - b.center;
			Vector3 e = b.extents;
			float nx = e.x > 0f ? Mathf.Abs(d.x) / e.x : 0f;
			float ny = e.y > 0f ? Mathf.Abs(d.y) / e.y : 0f;
			float nz = e.z > 0f ? Mathf.Abs(d.z) / e.z : 0f;
			if (nx >= ny && nx >= nz)
			{
				return new Vector3(Mathf.Sign(d.x), 0f, 0f);
			}
			return ny >= nz ? new Vector3(0f, Mathf.Sign(d.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(d.z));
		}
	}
}
