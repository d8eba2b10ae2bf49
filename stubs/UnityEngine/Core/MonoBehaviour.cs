// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts. Messages (Awake, Start,
// Update...) reach it by reflection through Host; coroutines run on it until it or its object
// is destroyed or deactivated.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_EnableSent;

		// Runs the routine up to its first yield now, then on from frame to frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Host.FindMethod(GetType(), methodName, value != null);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
			return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
		}

		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(c => c.owner == this && c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(c => c.owner == this && c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(c => c.owner == this);
		}
	}
}
