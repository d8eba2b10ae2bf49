/*
 * Shows the garage's boost storage as a row of icon slots. On Awake, one Image panel is cloned
 * from the hidden prefab for each storage slot. While this component is enabled, the panels are
 * refreshed from the storage whenever its collection changes.
 */
using System.Collections.Generic;
using RenviRel.Gameplay.Boosts;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using UnityEngine;
using UnityEngine.UI;
using Core = ZalvaTor.Core;

namespace RenviRel.Gui
{
	public class BoostBar : MonoBehaviour
	{
		[Header("Components")]
		public Transform SlotsRoot;
		public Image BoostPanelPrefab;
		
		private bool hasInitialized;
		private readonly List<Image> panels = new List<Image>();

		public CarBoostStorage BoostStorage
		{
			get
			{
				return Core.Manager<GarageManager>.Instance.BoostStorage;
			}
		}

		private void Awake()
		{
			Initialize();
		}

		private void Initialize()
		{
			if (hasInitialized)
				return;
			
			// The prefab itself is hidden so only the clones appear, and each clone is switched
			// back on below.
			BoostPanelPrefab.gameObject.SetActive(false);
			CreatePanels();

			hasInitialized = true;
		}

		public void CreatePanels()
		{
			var boostStorage = BoostStorage;

			for (var i = 0; i < boostStorage.MaxSlots; ++i)
			{
				var panel = (Image) Instantiate(BoostPanelPrefab);
				panel.gameObject.SetActive(true);
				// Each panel starts with its Image disabled, so an empty slot draws nothing until
				// UpdateBoosts finds a boost for it.
				panel.enabled = false;
				var panelTransform = panel.rectTransform;
				panelTransform.SetParent(SlotsRoot);
				panelTransform.localPosition = Vector3.zero;
				panelTransform.localRotation = Quaternion.identity;
				panelTransform.localScale = Vector3.one;
				panels.Add(panel);
			}

			UpdateBoosts();
		}

		private void UpdateBoosts()
		{
			var boostStorage = BoostStorage;
			var boosts = boostStorage.Boosts;

			// Slot i maps to panels[i] and boosts[i]. A null entry is an empty slot, whose Image
			// stays disabled and keeps whatever sprite it had.
			for (var i = 0; i < boostStorage.MaxSlots; ++i)
			{
				var panel = panels[i];
				var boost = boosts[i];
				var hasBoost = boost != null;

				panel.enabled = hasBoost;

				if (hasBoost)
				{
					panel.sprite = boost.Icon;
				}
			}
		}

		private void BindEvents()
		{
			BoostStorage.OnCollectionChanged += OnBoostCollectionChanged;
		}

		private void UnbindEvents()
		{
			// While the core is shutting down, the storage is not looked up and the handler stays
			// subscribed.
			if (Core.AwesomeCore.IsShuttingDown)
			{
				return;
			}
			
			BoostStorage.OnCollectionChanged -= OnBoostCollectionChanged;
		}

		private void OnEnable()
		{
			BindEvents();
		}

		private void OnDisable()
		{
			UnbindEvents();
		}

		private void OnBoostCollectionChanged(CarBoostStorage boostStorage)
		{
			UpdateBoosts();
		}
	}
}
