/*
 * Shows a slide panel for IdleTime seconds whenever the shop reports a removed paywall. Awake
 * moves it under the GUI menu root. Each menu activation makes it the last sibling, so it draws
 * above the newly activated menu. A new notification while one is showing restarts the timer.
 */
using System.Collections;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Components
{
	public class UpgradeInstalledNotifier : MonoBehaviour
	{
		// Components
		[Header("Components")]
		public SlidePanel SlidePanel;

		private RectTransform rectTransform;
		public RectTransform RectTransform { get { return this.rectTransform; } }

		[Header("Settings")]
		public float IdleTime = 1.5f;

		private Coroutine displayCoroutine;

		private void Awake()
		{
			this.rectTransform = this.GetComponent<RectTransform>();

			var guiManager = Manager<GuiManager>.Instance;
			var menusRoot = guiManager.UiRoot.MenuRoot;

			this.rectTransform.SetParent(menusRoot);
			this.rectTransform.FullStretch();
		}

		private void BindEvents()
		{
			var menuManager = Manager<MenuManager>.Instance;
			menuManager.OnMenuActivated += this.OnMenuActivated;

			var shopManager = Manager<ShopManager>.Instance;
			shopManager.OnPaywallRemoved += this.OnUpgradeInstalled;
		}

		private void UnbindEvents()
		{
			// During shutdown the managers are not touched; the menu manager may also be missing,
			// hence its null check.
			if (AwesomeCore.IsShuttingDown)
				return;

			var menuManager = Manager<MenuManager>.Instance;
			if (menuManager != null)
				menuManager.OnMenuActivated -= this.OnMenuActivated;

			var shopManager = Manager<ShopManager>.Instance;
			shopManager.OnPaywallRemoved -= this.OnUpgradeInstalled;
		}

		private IEnumerator UpdateDisplay()
		{
			this.SlidePanel.Show = true;

			yield return new WaitForSeconds(this.IdleTime);

			this.SlidePanel.Show = false;
			// Clearing the handle tells OnUpgradeInstalled that no display is running.
			this.displayCoroutine = null;
		}

		[ContextMenu("Test")]
		private void DeveloperTest()
		{
			this.OnUpgradeInstalled(null);
		}

		private void OnEnable()
		{
			this.BindEvents();
		}

		private void OnDisable()
		{
			this.UnbindEvents();
		}

		public void OnUpgradeInstalled(PurchaseInformation purchaseInfo)
		{
			// Stopping the earlier coroutine keeps its end from hiding the panel early, so the
			// panel stays shown for IdleTime counted from the latest call.
			if (this.displayCoroutine != null)
				this.StopCoroutine(this.displayCoroutine);

			this.displayCoroutine = this.StartCoroutine(this.UpdateDisplay());
		}

		private void OnMenuActivated(Menu menu)
		{
			this.rectTransform.SetAsLastSibling();
		}
	}
}
