using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui.Hud.Parts;

namespace ZalvaTor.Gui.Hud
{
	/// <summary>
	/// Shows the HUD: it makes each HUD part from its prefab, one per type, under the HUD root, and
	/// shows or hides the whole HUD.
	/// </summary>
	public class HudManager : Manager<HudManager>
	{
		public List<HudPart> HudPartPrefabs = new List<HudPart>();

		private readonly Dictionary<Type, HudPart> hudParts = new Dictionary<Type, HudPart>();
		private Transform hudRoot;

		public static bool IsHudEnabled
		{
			set { Instance.hudRoot.gameObject.SetActive(value); }
		}

		// The HUD belongs to the level.
		public override bool IsPersistentManager()
		{
			return false;
		}

		protected override void AwakeManager()
		{
			hudRoot = new GameObject("Hud").transform;
			hudRoot.SetParent(transform, false);
		}

		/// <summary>
		/// Shows the HUD part of the given type, made from its prefab the first time.
		/// </summary>
		public static T ActivateHudPart<T>() where T : HudPart
		{
			return Instance.ActivatePart(typeof(T)) as T;
		}

		private HudPart ActivatePart(Type type)
		{
			HudPart hudPart;
			if (!hudParts.TryGetValue(type, out hudPart))
			{
				var prefab = HudPartPrefabs.Find(p => p.GetType() == type);
				if (prefab == null)
				{
					Debug.LogWarning("Unable to show HUD part " + type.Name + " because its prefab could not be found.");
					return null;
				}

				hudPart = (HudPart)Instantiate(prefab);
				hudPart.transform.SetParent(hudRoot, false);
				hudParts[type] = hudPart;
			}

			hudPart.gameObject.SetActive(true);
			return hudPart;
		}
	}
}
