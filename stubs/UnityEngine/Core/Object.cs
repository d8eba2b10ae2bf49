// Stand-in for UnityEngine.Object: the base of engine objects, with Unity's "fake null" (a
// destroyed object equals null and is false), Instantiate, Destroy and scene-wide lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		private static int nextInstanceID;

		[NonSerialized] internal int m_InstanceID = ++nextInstanceID;
		[NonSerialized] internal bool m_Destroyed;
		internal string m_Name = "";

		// A component shares the name of its GameObject.
		public string name
		{
			get { return this is Component c ? c.gameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c)
				{
					c.gameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		public static Object Instantiate(Object original)
		{
			return Host.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Host.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		// Destroys at the end of the frame, or at the end of the frame t scaled seconds from now.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				Host.pendingDestroys.Add(new Host.PendingDestroy { target = obj, time = Host.time + t });
			}
		}

		// The object's GameObject (a root one) survives Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.m_DontDestroyOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// The first component (or GameObject) of the type on an active object in the scene.
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		// The components (or GameObjects) of the type on active objects in the scene.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.gameObjects)
			{
				if (go.activeInHierarchy)
				{
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					found.AddRange(go.m_Components.FindAll(type.IsInstanceOfType));
				}
			}
			return found.ToArray();
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return (other == null || other is Object) && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
