// The engine stand-in's bookkeeping: the live objects, message sending by reflection (private
// methods too, most derived first), the Awake/OnEnable/Start/OnDisable rules, destruction and
// coroutine stopping.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		internal sealed class PendingDestroy
		{
			public Object target;
			public double time;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// The most derived method of that name taking no parameter, or one when an argument is given.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found))
			{
				return found;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && (count == 0 || withArg && count == 1) && (found == null || count == 1))
					{
						found = m;
					}
				}
			}
			methods[(type, name, withArg)] = found;
			return found;
		}

		// Calls the message if the target has it; an exception is logged, as Unity does.
		internal static bool Send(Object target, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, withArg);
			if (m == null)
			{
				return false;
			}
			try
			{
				m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		// Brings the behaviour's messages in line with its state: Awake on the first time its object
		// is active, then OnEnable/OnDisable as "active and enabled" changes; an inactive object's
		// coroutines stop.
		internal static void Sync(MonoBehaviour b)
		{
			if (b.m_Destroyed)
			{
				return;
			}
			if (!b.m_Awoken && b.m_GameObject.activeInHierarchy)
			{
				b.m_Awoken = true;
				pendingStarts.Add(b);
				Send(b, "Awake", null, false);
			}
			bool live = b.m_GameObject.activeInHierarchy;
			bool enable = live && b.m_Awoken && b.m_Enabled;
			if (enable && !b.m_EnableSent)
			{
				b.m_EnableSent = true;
				Send(b, "OnEnable", null, false);
			}
			else if (!enable && b.m_EnableSent)
			{
				b.m_EnableSent = false;
				Send(b, "OnDisable", null, false);
			}
			if (!live)
			{
				StopCoroutines(c => c.owner == b);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Sync(b);
			}
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
			}
			return c;
		}

		// Puts a transform of the given type (e.g. RectTransform) in place of the object's one.
		internal static Transform ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.transform;
			if (type.IsInstanceOfType(old))
			{
				return old;
			}
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.m_GameObject = go;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			t.m_Children = old.m_Children;
			if (t.m_Parent != null)
			{
				t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
			}
			foreach (Transform child in t.m_Children)
			{
				child.m_Parent = t;
			}
			go.m_Components[0] = t;
			old.m_Destroyed = true;
			return t;
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour b in pendingStarts.ToArray())
			{
				if (b.m_Destroyed)
				{
					pendingStarts.Remove(b);
				}
				else if (b.m_EnableSent)
				{
					pendingStarts.Remove(b);
					b.m_Started = true;
					Send(b, "Start", null, false);
				}
			}
		}

		// To every behaviour that has had Start and is active and enabled.
		private static void SendToStarted(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.m_Started && b.m_EnableSent && !b.m_Destroyed)
				{
					Send(b, message, null, false);
				}
			}
		}

		private static void DestroyDue()
		{
			for (int i = 0; i < pendingDestroys.Count; i++)
			{
				PendingDestroy due = pendingDestroys[i];
				if (due.time <= time + 1e-6)
				{
					pendingDestroys.RemoveAt(i);
					DestroyNow(due.target);
					i = -1;
				}
			}
		}

		// A GameObject goes with its children: OnDisable to all, then OnDestroy to those awoken.
		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o))
			{
				return;
			}
			if (o is GameObject go)
			{
				MonoBehaviour[] tree = go.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (MonoBehaviour b in tree)
				{
					if (b.m_EnableSent)
					{
						b.m_EnableSent = false;
						Send(b, "OnDisable", null, false);
					}
				}
				foreach (MonoBehaviour b in tree)
				{
					if (b.m_Awoken)
					{
						Send(b, "OnDestroy", null, false);
					}
				}
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.m_EnableSent)
					{
						b.m_EnableSent = false;
						Send(b, "OnDisable", null, false);
					}
					if (b.m_Awoken)
					{
						Send(b, "OnDestroy", null, false);
					}
					behaviours.Remove(b);
					StopCoroutines(x => x.owner == b);
				}
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else
			{
				if (o is ScriptableObject)
				{
					Send(o, "OnDisable", null, false);
					Send(o, "OnDestroy", null, false);
				}
				o.m_Destroyed = true;
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			gameObjects.Remove(go);
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour b)
				{
					behaviours.Remove(b);
					StopCoroutines(x => x.owner == b);
				}
			}
			foreach (Transform child in go.transform.m_Children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}
	}
}
