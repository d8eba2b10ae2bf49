// Stand-in for UnityEngine.Bounds: an axis-aligned box given by its centre and size.

namespace UnityEngine
{
	public partial struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			SetMinMax(new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z)),
				new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z)));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		// Slab test. A ray starting inside the box hits at distance 0.
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			Vector3 lo = min;
			Vector3 hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
				float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
				float l = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
				float h = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (d == 0f)
				{
					if (o < l || o > h)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (l - o) / d;
				float t2 = (h - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || far < 0f)
			{
				distance = 0f;
				return false;
			}
			distance = Mathf.Max(near, 0f);
			return true;
		}

		// The world box around a local box put through a transform (its eight corners).
		internal static Bounds Around(Transform transform, Bounds local)
		{
			Vector3 e = local.extents;
			Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			}
			return b;
		}

		public override string ToString()
		{
			return "Center: " + m_Center + ", Extents: " + m_Extents;
		}
	}
}
