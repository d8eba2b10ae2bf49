// Instantiate for the engine stand-in: copies a GameObject hierarchy with its components. Game
// scripts copy their public and [SerializeField] fields of serializable types; engine components
// copy all their fields but the [NonSerialized] links. Lists, arrays, [Serializable] classes and
// engine classes are copied deeply; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Host
	{
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)CopyValue(original, map, true);
				copy.m_Name = original.m_Name + "(Clone)";
				if (copy is ScriptableObject)
				{
					Send(copy, "Awake", null, false);
					Send(copy, "OnEnable", null, false);
				}
				return copy;
			}
			List<Component> components = new List<Component>();
			GameObject root = CopyTree(source, map, components);
			foreach (Component c in components)
			{
				CopyFields(c, map[c], map);
			}
			root.m_Name = source.m_Name + "(Clone)";
			root.transform.m_LocalPosition = place ? position : source.transform.position;
			root.transform.m_LocalRotation = place ? rotation : source.transform.rotation;
			SyncTree(root);
			return (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> components)
		{
			GameObject copy = new GameObject(source.m_Name);
			map[source] = copy;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			foreach (Component c in source.m_Components)
			{
				map[c] = c is Transform ? ReplaceTransform(copy, c.GetType()) : Attach(copy, c.GetType());
				components.Add(c);
			}
			foreach (Transform child in source.transform.m_Children)
			{
				Transform childCopy = CopyTree(child.gameObject, map, components).transform;
				childCopy.m_Parent = copy.transform;
				copy.transform.m_Children.Add(childCopy);
			}
			return copy;
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (engine || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map, false));
					}
				}
			}
		}

		// What Unity serializes in a script: primitives, enums, strings, engine objects and classes,
		// structs, [Serializable] classes, and one-dimensional arrays and Lists of those.
		private static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			// A List of Lists or an array of arrays passes here through the recursion, while Unity
			// serializes no nested containers.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			// Any struct counts here, while Unity serializes a custom struct only when it is
			// marked [Serializable].
			return t.IsValueType || t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Engine objects map to their copies (or stay); other values are copied as described above.
		private static object CopyValue(object value, Dictionary<object, object> map, bool copyObject)
		{
			// A null [Serializable] class field stays null here, while Unity's serializer fills
			// such a field with a new instance.
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
			{
				return value;
			}
			if (map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			Type t = value.GetType();
			if (value is Object && !copyObject)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, false));
				}
				return copy;
			}
			if (copyObject || t.Assembly == typeof(Object).Assembly || t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				// Through the map, two fields sharing one [Serializable] object share one copy
				// here, while Unity's serializer copies such objects per field, so they end up
				// separate.
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
