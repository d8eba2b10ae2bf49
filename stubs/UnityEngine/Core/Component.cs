// Stand-in for UnityEngine.Component: a part of a GameObject; forwards lookups and messages to it.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			// Any string is accepted here, unlike Unity, which rejects a tag not defined in the
			// Tag Manager.
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		/// <summary>
		/// Unity also has overloads that pass a value; this one always passes null.
		/// </summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, null, options);
		}

		// Unity 4 shortcuts.
		public Rigidbody rigidbody
		{
			get { return m_GameObject.rigidbody; }
		}

		public Collider collider
		{
			get { return m_GameObject.collider; }
		}

		public Renderer renderer
		{
			get { return m_GameObject.renderer; }
		}
	}
}
