using System.Collections.Generic;
using UnityEngine;

namespace ZalvaTor.Tools
{
	/// <summary>
	/// The child transforms of a parent, in hierarchy order, as they were when collected.
	/// </summary>
	public class TransformCollection
	{
		private readonly List<Transform> transforms = new List<Transform>();

		public TransformCollection(Transform parent)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				transforms.Add(parent.GetChild(i));
			}
		}

		public int Count
		{
			get { return transforms.Count; }
		}

		public Transform this[int index]
		{
			get { return transforms[index]; }
		}
	}
}
