/*
 * Makes game objects and fills their components' empty serialized fields, so that scripts find the
 * objects the editor would have assigned. Object and Prefab make a root component. Prefab, or a
 * direct call to Wire, then walks that component's fields through WireFields, which fills each
 * empty one with a child, a prefab or a new nested instance and recurses into what it made, up to
 * three levels deep. Add gives GUI controls a sprite and a box collider, so that GUI-layer
 * raycasts such as the ones in Commands find them, and Place puts each top-level child in its own
 * grid cell.
 */
using System;
using System.Reflection;
using RenviRel.Gui.Menus.MessageBox.Contents;
using UnityEngine;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;

namespace Player
{
	/// <summary>
	/// Makes objects as the editor would have laid them out. Wire gives a component's empty GUI
	/// fields (public or [SerializeField]) the child objects they expect, named after the field:
	/// controls get a blank sprite and a collider on the GUI layer, each in its own place on the
	/// screen; fields named *Prefab or *Template, and message box contents, get prefabs.
	/// </summary>
	public static class Build
	{
		public static readonly int GuiLayer = LayerMask.NameToLayer("GUI");

		/// <summary>
		/// Namespace prefixes of the types Wire may create and recurse into. Matching is by prefix,
		/// so UnityEngine also covers UnityEngine.UI.
		/// </summary>
		private static readonly string[] guiSpaces = { "UnityEngine", "ZalvaTor.Gui", "ZalvaTor.Tools", "RenviRel.Gui", "RenviRel.Shop.Gui" };

		/// <summary>
		/// A scene object, given its field values before it wakes.
		/// </summary>
		public static T Object<T>(string name, Action<T> init = null, Vector3 position = default(Vector3)) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.position = position;
			// The object stays inactive while init runs because Unity calls Awake only once the
			// object is active, so fields set in init are in place when the component wakes.
			go.SetActive(false);
			T c = go.AddComponent<T>();
			if (init != null)
			{
				init(c);
			}
			go.SetActive(true);
			return c;
		}

		public static T Prefab<T>(string name, Action<T> init = null, bool rect = false) where T : Component
		{
			GameObject go = Host.Prefab(name);
			go.layer = GuiLayer;
			if (rect)
			{
				// Adding a RectTransform replaces the plain Transform, for components that need
				// uGUI layout.
				go.AddComponent<RectTransform>();
			}
			T c = go.AddComponent<T>();
			if (init != null)
			{
				init(c);
			}
			// Wire runs after init, so only the fields init left empty get objects made for them.
			Wire(c);
			return c;
		}

		public static GameObject Child(GameObject parent, string name, Vector3 position = default(Vector3))
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = position;
			go.transform.localRotation = Quaternion.identity;
			// A child shares its parent's layer, so children of a GUI-layer object are hit by the
			// same GUI raycasts.
			go.layer = parent.layer;
			return go;
		}

		public static T Child<T>(GameObject parent, string name, Vector3 position = default(Vector3)) where T : Component
		{
			// This goes through Add, so a GUI control made here also gets its sprite and collider.
			return (T)Add(Child(parent, name, position), typeof(T));
		}

		public static void Wire(Component c, int depth = 0)
		{
			// The place counter starts at zero for each wired component, so a nested component
			// lays out its own children from the first place again.
			int count = 0;
			WireFields(c, c.gameObject, "", depth, ref count);
		}

		// A control: a sprite to see and a collider to touch, unless it only groups buttons.
		public static Component Add(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			if (c is GuiComponent && !HasButtonField(type))
			{
				// A SpriteRenderer or Collider that is already there is reused rather than added a
				// second time.
				SpriteRenderer sprite = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
				sprite.sprite = Data.Sprite("");
				if (go.GetComponent<Collider>() == null)
				{
					go.AddComponent<BoxCollider>();
				}
			}
			else if (c is Renderer && !(c is SpriteRenderer))
			{
				((Renderer)c).sharedMaterial = new Material((Shader)null);
			}
			return c;
		}

		private static bool HasButtonField(Type type)
		{
			// Any instance field of Button type or a subtype marks the type as a group of buttons,
			// which gets neither sprite nor collider.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(ZalvaTor.Gui.Components.Button).IsAssignableFrom(f.FieldType))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsGuiType(Type type)
		{
			return Array.Exists(guiSpaces, space => (type.Namespace ?? "").StartsWith(space));
		}

		private static bool Creatable(Type type)
		{
			// GameObject fields are always creatable. Other types must be concrete components in a
			// GUI namespace, and menus, cameras and colliders are never made here.
			return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && IsGuiType(type)
				&& !typeof(Menu).IsAssignableFrom(type) && !typeof(Camera).IsAssignableFrom(type) && !typeof(Collider).IsAssignableFrom(type);
		}

		// Five columns and eight rows of places on the GUI camera's view.
		private static Vector3 Place(int index)
		{
			// For index 7, the column is 7 % 5 = 2 and the row is 7 / 5 = 1, giving x = 0 and y =
			// 3.0. From index 40 on, the places repeat.
			return new Vector3(-7.2f + index % 5 * 3.6f, 4.2f - index / 5 % 8 * 1.2f, 0f);
		}

		private static void WireFields(object target, GameObject host, string prefix, int depth, ref int count)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			// The walk runs from the runtime type up through its bases and stops before
			// MonoBehaviour; DeclaredOnly keeps each field from being visited twice.
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					// Only public fields and fields marked SerializeField are filled.
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					Type type = f.FieldType;
					object value = f.GetValue(target);
					string name = prefix + f.Name;
					Array array = value as Array;
					if ((type == typeof(Sprite[]) || type == typeof(GameObject[])) && (array == null || array.Length == 0))
					{
						// An empty sprite or object array gets six elements named after the field
						// plus 1 to 6, so Icons becomes Icons1 to Icons6; the objects are children
						// sitting at the host's origin.
						array = Array.CreateInstance(type.GetElementType(), 6);
						for (int i = 0; i < array.Length; i++)
						{
							array.SetValue(type == typeof(Sprite[]) ? (object)Data.Sprite(name + (i + 1)) : Child(host, name + (i + 1)), i);
						}
						f.SetValue(target, array);
					}
					else if (Creatable(type) && (value == null || value is UnityEngine.Object && (UnityEngine.Object)value == null))
					{
						// This branch is reached for empty fields, including Unity objects that
						// compare equal to null. A name containing Prefab or Template, or a
						// message box content type, gets a standalone prefab instead of a child.
						bool prefab = f.Name.Contains("Prefab") || f.Name.Contains("Template") || typeof(MessageBoxContent).IsAssignableFrom(type);
						GameObject go = prefab ? Host.Prefab(name) : Child(host, name);
						go.layer = GuiLayer;
						Component made = type == typeof(GameObject) ? null : Add(go, type);
						if (!prefab)
						{
							// Prefabs keep their own position. Top-level children take grid
							// places, deeper GUI controls line up 1.1 units apart along x, and
							// anything else sits on the host.
							go.transform.localPosition = depth == 0 ? Place(count++) : made is GuiComponent ? new Vector3(1.1f * count++, 0f, 0f) : Vector3.zero;
						}
						// Recursion stops at depth 3 and skips Transforms and Unity's own types. A
						// prefab restarts at depth 0.
						if (made != null && depth < 3 && !(made is Transform) && IsGuiType(type) && type.Assembly != typeof(GameObject).Assembly)
						{
							Wire(made, prefab ? 0 : depth + 1);
						}
						f.SetValue(target, made != null ? (object)made : go);
					}
					else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && IsGuiType(type) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsArray && !type.IsGenericType)
					{
						if (value == null)
						{
							// A null plain serializable GUI class is created so that its fields
							// can be filled on the same host, prefixed with the field's name: a
							// field Ok inside a field Panel becomes the child PanelOk. Those
							// fields share this call's depth and place counter.
							value = Activator.CreateInstance(type);
							f.SetValue(target, value);
						}
						WireFields(value, host, name, depth, ref count);
					}
				}
			}
		}
	}
}
