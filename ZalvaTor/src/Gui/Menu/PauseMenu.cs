/*
 * Pause screen menu: once pushed on the MenuManager stack it mutes audio and pauses the core, and
 * when popped it restores full volume and unpauses. Its buttons either resume by popping the top
 * menu or load another level.
 */
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Gui.Menus;
using UnityEngine;

namespace ZalvaTor.Gui.Menu
{
	// A menu that pauses the game.
	public class PauseMenu : global::ZalvaTor.Gui.Menus.Menu
	{
		public Button buttonResume;
		public Button buttonRestart;
		public Button buttonQuit;

		private void Awake()
		{
			// Each button is optional; only assigned ones get a click handler.
			if (buttonResume)
			{
				buttonResume.OnClicked += OnResumeClicked;
			}

			if (buttonRestart)
			{
				buttonRestart.OnClicked += OnRestartClicked;
			}

			if (buttonQuit)
			{
				buttonQuit.OnClicked += OnQuitClicked;
			}
		}

		private void OnResumeClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.IsPaused = false;

			MenuManager menuManager = MenuManager.Instance;
			// DeactivateMenu pops whatever menu is on top; when that is this menu, its OnUnstacked
			// runs and brings the volume back.
			menuManager.DeactivateMenu();
		}

		private void OnRestartClicked(GuiComponent sender)
		{
            AwesomeCore.Instance.LoadLevel("LoadingTheCity");
		}

		private void OnQuitClicked(GuiComponent sender)
		{
            AwesomeCore.Instance.LoadLevel("LoadingMainMenu");
		}

		public override void OnStacked()
		{
			AudioManager.Instance.Volume = 0;
			AwesomeCore.Instance.IsPaused = true;
		}

		public override void OnUnstacked()
		{
			AudioManager.Instance.Volume = 1;
			AwesomeCore.Instance.IsPaused = false;
		}
	}
}
