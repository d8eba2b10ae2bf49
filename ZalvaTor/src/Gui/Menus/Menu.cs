using System;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui.Menus.Transitions;

namespace ZalvaTor.Gui.Menus
{
	/// <summary>
	/// Base of the menus MenuManager stacks. The menu on top has the focus, and the hardware back
	/// key closes it where the menu and the manager allow it.
	/// </summary>
	public class Menu : MonoBehaviour
	{
		[Header("Stacking")]
		public bool ClearMenuStack;
		public bool HidePreviousMenu = true;
		public bool KeepAlive;

		[Header("Back key")]
		public bool SupportsBackButton = true;
		public bool UseBackToClose = true;

		/// <summary>
		/// Raised when the menu leaves the stack. Handlers are dropped once called, since callers
		/// subscribe anew each time they open the menu.
		/// </summary>
		public event Action OnClosed;

		public event MenuManager.MenuEventHandler OnDestroyed;

		// The menu the back key last closed and the frame it did, so that one press closes one
		// menu even when the menu beneath updates after it in that frame.
		private static Menu menuClosedByBackKey;
		private static int backKeyFrame;

		public bool HasFocus
		{
			get
			{
				var menuManager = Manager<MenuManager>.Instance;
				return menuManager != null && menuManager.ActiveMenu == this;
			}
		}

		/// <summary>
		/// The menu's transition; a menu without one of its own is shown and hidden at once.
		/// </summary>
		public TransitionHandler TransitionHandler
		{
			get
			{
				var transitionHandler = GetComponent<TransitionHandler>();
				if (transitionHandler == null)
				{
					transitionHandler = gameObject.AddComponent<TransitionHandler>();
				}
				return transitionHandler;
			}
		}

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			bool keyUsed = menuClosedByBackKey != null && backKeyFrame == Time.frameCount;
			if (Input.GetKeyUp(KeyCode.Escape) && !keyUsed && SupportsBackButton && UseBackToClose && HasFocus
				&& Manager<MenuManager>.Instance.UseHardwareButtons)
			{
				menuClosedByBackKey = this;
				backKeyFrame = Time.frameCount;
				Close();
			}
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		private void OnDestroy()
		{
			if (OnDestroyed != null)
			{
				OnDestroyed(this);
			}
		}

		public virtual void OnStacked()
		{
		}

		public virtual void OnUnstacked()
		{
		}

		public void OnStackedInternal()
		{
			OnStacked();
		}

		public void OnUnstackedInternal()
		{
			OnUnstacked();

			var onClosed = OnClosed;
			OnClosed = null;
			if (onClosed != null)
			{
				onClosed();
			}
		}

		/// <summary>
		/// Closes the menu if it is the one on top.
		/// </summary>
		public void Close()
		{
			if (HasFocus)
			{
				Manager<MenuManager>.Instance.DeactivateMenu();
			}
		}
	}
}
