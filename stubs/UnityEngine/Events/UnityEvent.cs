// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners called in the order they were
// added. Listeners added at run time are not copied by Instantiate, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public partial class UnityEvent
	{
		[NonSerialized] private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}
