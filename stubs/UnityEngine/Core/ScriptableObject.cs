// Stand-in for UnityEngine.ScriptableObject: a data object outside the scene; it gets Awake and
// OnEnable when created.
using System;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.Send(so, "Awake", null, false);
			Host.Send(so, "OnEnable", null, false);
			return so;
		}
	}
}
