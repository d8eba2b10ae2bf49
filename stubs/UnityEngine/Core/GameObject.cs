// Stand-in for UnityEngine.GameObject: a named node holding components, with Unity's activation
// rules (Awake on first activation, OnEnable/OnDisable down the hierarchy) and messaging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsPrefab;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			Host.gameObjects.Add(this);
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)m_Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		// Active itself and up its parents, and part of the scene (a prefab asset never is).
		public bool activeInHierarchy
		{
			get { return ActiveInTree && !transform.root.gameObject.m_IsPrefab; }
		}

		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value != m_ActiveSelf)
			{
				m_ActiveSelf = value;
				Host.SyncTree(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Adds what [RequireComponent] names first; a MonoBehaviour gets Awake (and OnEnable) at once
		// when the object is active, else on its first activation. A Transform type replaces the transform.
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return Host.ReplaceTransform(this, componentType);
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component c = Host.Attach(this, componentType);
			if (c is MonoBehaviour b)
			{
				Host.Sync(b);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return m_Components.Find(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(found, true, includeInactive);
			return found.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(found, true, includeInactive);
			return found.FindAll(type.IsInstanceOfType).ToArray();
		}

		// Searches this object and then its parents; inactive objects are skipped.
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (t.gameObject.ActiveInTree)
				{
					T found = t.gameObject.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		// This object's components, then its children's depth first (inactive ones on request).
		private void Collect<T>(List<T> found, bool children, bool includeInactive)
		{
			if (!includeInactive && !ActiveInTree)
			{
				return;
			}
			foreach (Component c in m_Components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			if (children)
			{
				foreach (Transform child in transform.m_Children)
				{
					child.gameObject.Collect(found, true, includeInactive);
				}
			}
		}

		// The first active object in the scene with this name.
		public static GameObject Find(string name)
		{
			return Host.gameObjects.Find(go => go.m_Name == name && go.activeInHierarchy);
		}

		// Calls the method (private ones too) on every MonoBehaviour of this active object.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (c is MonoBehaviour b && !b.m_Destroyed)
					{
						received |= Host.Send(b, methodName, value, true);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// SendMessage to this object and every active child.
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
			{
				if (!b.m_Destroyed && b.gameObject.activeInHierarchy)
				{
					received |= Host.Send(b, methodName, value, true);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		// Unity 4 shortcuts.
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}
}
