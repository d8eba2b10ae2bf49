using System;
using System.Collections.Generic;
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Hud;
using UnityEngine;

namespace ZalvaTor.Gui.Menu
{
	// The menu manager handles all menus in the game.
	public class MenuManager : Manager<MenuManager>
	{
		// Event handler for when a menu is activated or deactivated.
		public delegate void MenuEventHandler(Menu menu);
		public event MenuEventHandler OnMenuActivated;

		// Currently active menu.
		private Stack<Menu> menuStack = new Stack<Menu>();
		public Menu ActiveMenu { get { return menuStack.Count > 0 ? menuStack.Peek() : null; } }

		// List of available menus.
		public List<Menu> MenuPrefabs = new List<Menu>();

		// Menu to show when the game first starts.
		public Menu StartingMenu;

		// Menu to show when the user pauses the game.
		public Menu PauseMenu;

		// Whether or not we should enable the hardware buttons
		public bool UseHardwareButtons = true;

		// Container for all of the menus.
		public Transform MenuTransform { get; protected set; }

		// Validate references on awake.
		protected override void AwakeManager()
		{
			// Menus are parented under the GUI "Menu" child; its local z is set to 5.
			MenuTransform = VerifyTransformChild(CoreTransforms.Gui, "Menu");
			Vector3 v = MenuTransform.localPosition;
			v.z = 5f;
			MenuTransform.localPosition = v;

			// Instantiate menu prefabs.
			foreach (var prefab in MenuPrefabs)
			{
				// Each menu type is instantiated at most once, so duplicate prefab types after the
				// first are skipped.
				InstantiateMenu(prefab);
			}
			// The starting menu is only instantiated here; it is shown in StartManager once every
			// manager has woken.
			InstantiateMenu(PauseMenu);

			// Activate the first menu.
			InstantiateMenu(StartingMenu);
		}

		// Reserves a place in the menu manager for a new menu.
		// Use this for menus that are reserved for conditional instantiation only.
		// For example, messages.
		public Menu InstantiateMenu(Menu menuPrefab)
		{
			// If there's no prefab to instantiate, or if a menu of the same type already exists, do nothing.
			if (menuPrefab == null || GetMenu(menuPrefab.GetType()) != null)
			{
				return null;
			}

			// New menus start hidden and only become visible when pushed onto the stack.
			Menu instantiatedMenu = (Menu)Instantiate(menuPrefab);
			instantiatedMenu.transform.parent = MenuTransform;
			instantiatedMenu.transform.position = MenuTransform.position;
			instantiatedMenu.transform.rotation = MenuTransform.rotation;
			instantiatedMenu.gameObject.SetActive(false);

			return instantiatedMenu;
		}

		// Show the starting menu.
		protected override void StartManager()
		{
			if (StartingMenu != null)
			{
				ActivateMenu(StartingMenu.GetType());
			}
		}

		// Check for input.
		protected override void UpdateManager()
		{
			// With no menu open, Escape only acts when a HUD manager exists; it then opens the
			// pause menu through DeactivateMenu.
			bool canDeactivate = ActiveMenu != null ? !ActiveMenu.disableBackButton : Manager<HudManager>.Instance != null;
			if (Input.GetKeyDown(KeyCode.Escape) && canDeactivate)
			{
				if (UseHardwareButtons)
				{
					DeactivateMenu();
				}
			}
		}

		// Activate a menu.
		public T ActivateMenu<T>(bool hideCurrentMenu = true) where T : Menu
		{
			return ActivateMenu(typeof(T), hideCurrentMenu) as T;
		}

		public Menu ActivateMenu(Type type, bool hideCurrentMenu = true)
		{
			Menu menu = GetMenu(type);

			if (menu != null)
			{
				return ActivateMenu(menu, hideCurrentMenu);
			}
			else
			{
				Debug.LogWarning("Unable to activate menu \"" + type.Name + "\" because it couldn't be found.");
			}

			return null;
		}

		// Activate a menu.
		// Deactivate the current menu if the hideCurrentMenu flag is true.
		public virtual Menu ActivateMenu(Menu menu, bool hideCurrentMenu = true)
		{
			// Don't do anything if the menu is null.
			if (menu == null)
			{
				Debug.LogWarning("Unable to activate menu because it is null.");
				return null;
			}

			// Activating the menu already on top is a no-op, so it is not pushed twice or
			// restacked.
			if (ActiveMenu != null && menu == ActiveMenu)
			{
				// Do nothing;
				return ActiveMenu;
			}

			// Erase the menu stack if necessary.
			if (menu.clearMenuStack)
			{
				EraseStack();
			}

			// Disable the HUD manager.
			SetHudEnabled(false);

			// Deactivate the current menu if necessary.
			if (hideCurrentMenu && ActiveMenu != null)
			{
				// When hideCurrentMenu is false the previous menu stays visible underneath, as for
				// overlays such as messages.
				ActiveMenu.gameObject.SetActive(false);
			}

			// Activate the new menu.
			menuStack.Push(menu);
			menu.gameObject.SetActive(true);
			menu.OnStacked();

			// Fire event.
			FireOnChangedEvent(menu);

			return menu;
		}

		protected virtual void FireOnChangedEvent(Menu menu)
		{
			if (OnMenuActivated != null)
			{
				OnMenuActivated(menu);
			}
		}

		// Pause the game.
		public void ActivatePauseMenu()
		{
			ActivateMenu(PauseMenu.GetType());
		}

		// Deactivate the current menu.
		public Menu DeactivateMenu()
		{
			// If there are no menus to deactivate, activate the pause menu.
			if (menuStack.Count == 0)
			{
				ActivatePauseMenu();
				return null;
			}

			// OnUnstacked runs after the menu is hidden; for the pause menu this restores volume
			// and unpauses.
			Menu deactivatedMenu = menuStack.Pop();
			deactivatedMenu.gameObject.SetActive(false);
			deactivatedMenu.OnUnstacked();

			// When another menu remains, the HUD stays disabled and the game stays in whatever
			// pause state it had.
			if (ActiveMenu != null)
			{
				// Reactivate the latest menu on the stack.
				ActiveMenu.gameObject.SetActive(true);

				if (OnMenuActivated != null)
				{
					OnMenuActivated(ActiveMenu);
				}

				return deactivatedMenu;
			}

			// Only when the stack is empty is the HUD re-enabled and the game unpaused.
			if (menuStack.Count == 0)
			{
				SetHudEnabled(true);
				AwesomeCore.Instance.SetPaused(false);
			}

			return deactivatedMenu;
		}

		public Menu GetMenu(Type type)
		{
			// Inactive menus are included, since every menu is kept disabled until activated. The
			// first match of the type, or a subclass, wins.
			Component[] menus = MenuTransform.GetComponentsInChildren(type, true);
			if (menus.Length > 0)
			{
				return (Menu)menus[0];
			}

			return null;
		}

		public T GetMenu<T>() where T : Menu
		{
			Menu menu = GetMenu(typeof(T));

			return menu != null ? (T)menu : null;
		}

		public bool HasMenu<T>() where T : Menu
		{
			return GetMenu<T>() != null;
		}

		public bool HasMenu(Menu menuPrefab)
		{
			return GetMenu(menuPrefab.GetType()) != null;
		}

		public void SetHudEnabled(bool enabled)
		{
			HudManager hudManager = HudManager.Instance;
			if (hudManager != null)
			{
				hudManager.SetHudEnabled(enabled);
			}
		}

		public void EraseStack()
		{
			// Pops and hides the top menu first. The rest are only notified and dropped, without
			// being hidden here. An empty stack has nothing to close.
			if (menuStack.Count > 0)
				DeactivateMenu();

			foreach (var menu in menuStack)
			{
				menu.OnUnstacked();
			}

			menuStack.Clear();
		}
	}
}
