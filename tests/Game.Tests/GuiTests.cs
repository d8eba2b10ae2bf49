using System.Collections.Generic;
using RenviRel.Gui.Components;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Menus;
using UnityEngine;
using Xunit;
using ZalvaTor.Audio;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menus;
using Button = ZalvaTor.Gui.Components.Button;
using PauseMenu = ZalvaTor.Gui.Menu.PauseMenu;

namespace Game.Tests
{
	// The GUI framework (Part 2): menu navigation (job 1), pause (job 2) and touch input (job 3).
	// The GUI camera looks along z with an orthographic half height of 3.6 on the 1280 x 720
	// screen, so one world unit is 100 pixels and the world origin is the screen centre.
	public class GuiTests
	{
		private static readonly int GuiLayer = LayerMask.NameToLayer("GUI");

		// A second menu type beside the game's CutsceneControlMenu.
		public class PopupMenu : Menu
		{
		}

		// The core, the audio, the GUI with its camera, and a menu manager whose database holds
		// the given menu prefabs.
		private static MenuManager BuildGame(params Menu[] menuPrefabs)
		{
			new GameObject("Core").AddComponent<AwesomeCore>();
			new GameObject("Audio").AddComponent<AudioManager>();

			Camera camera = new GameObject("GuiCamera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 3.6f;
			camera.transform.position = new Vector3(0f, 0f, -10f);
			GuiManager gui = new GameObject("Gui").AddComponent<GuiManager>();
			gui.GuiCamera = camera;
			gui.GuiLayer = GuiLayer;

			MenuDatabase database = ScriptableObject.CreateInstance<MenuDatabase>();
			database.Menus.AddRange(menuPrefabs);
			GameObject menus = new GameObject("Menus");
			menus.SetActive(false);
			MenuManager manager = menus.AddComponent<MenuManager>();
			manager.MenuDatabase = database;
			menus.SetActive(true);
			return manager;
		}

		private static T MenuPrefab<T>() where T : Menu
		{
			return Host.Prefab(typeof(T).Name, typeof(T)).GetComponent<T>();
		}

		// A GUI button with its 1 x 1 collider at the position.
		private static Button BuildButton(string name, Vector3 position, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.layer = GuiLayer;
			go.transform.parent = parent;
			go.transform.position = position;
			return go.AddComponent<Button>();
		}

		// The pause menu with Resume, Restart and Quit one above the other.
		private static PauseMenu BuildPauseMenu()
		{
			PauseMenu pauseMenu = MenuPrefab<PauseMenu>();
			pauseMenu.buttonResume = BuildButton("Resume", new Vector3(0f, 1.5f, 0f), pauseMenu.transform);
			pauseMenu.buttonRestart = BuildButton("Restart", Vector3.zero, pauseMenu.transform);
			pauseMenu.buttonQuit = BuildButton("Quit", new Vector3(0f, -1.5f, 0f), pauseMenu.transform);
			return pauseMenu;
		}

		// A GUI control of the given size in world units: a sprite and a collider of that size.
		private static GameObject BuildControl(string name, Vector3 position, Vector2 size)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.layer = GuiLayer;
			go.transform.position = position;
			go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, size.x * 100f, size.y * 100f), new Vector2(0.5f, 0.5f), 100f);
			go.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
			return go;
		}

		private static Vector2 ScreenPoint(Vector3 worldPosition)
		{
			return GuiManager.Instance.GuiCamera.WorldToScreenPoint(worldPosition);
		}

		// Puts the touch down at the position, or moves it there while held.
		private static void Hold(Vector3 worldPosition)
		{
			Host.SetPointer(ScreenPoint(worldPosition), true);
			Host.Frame();
		}

		private static void Release(Vector3 worldPosition)
		{
			Host.SetPointer(ScreenPoint(worldPosition), false);
			Host.Frame();
		}

		private static void Tap(Vector3 worldPosition)
		{
			Hold(worldPosition);
			Release(worldPosition);
		}

		private static void PressBack()
		{
			Host.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Host.SetKey(KeyCode.Escape, false);
			Host.Frame();
		}

		// Job 1: a menu opens from its prefab over the previous one, which it hides, and closing
		// it shows the previous one again; a menu not kept alive is made anew next time.
		[Fact]
		public void MenuOpensOverThePreviousOneAndClosesBackToIt()
		{
			Host.Reset();
			MenuManager manager = BuildGame(MenuPrefab<CutsceneControlMenu>(), MenuPrefab<PopupMenu>());

			CutsceneControlMenu cutsceneMenu = manager.ActivateMenu<CutsceneControlMenu>();
			PopupMenu popup = manager.ActivateMenu<PopupMenu>();

			Assert.Equal(new Menu[] { cutsceneMenu, popup }, manager.MenuStack);
			Assert.True(popup.gameObject.activeSelf);
			Assert.False(cutsceneMenu.gameObject.activeSelf);

			manager.DeactivateMenu();
			Host.Frame();

			Assert.Same(cutsceneMenu, manager.ActiveMenu);
			Assert.True(cutsceneMenu.gameObject.activeSelf);
			Assert.True(popup == null);
			Assert.NotSame(popup, manager.ActivateMenu<PopupMenu>());
		}

		[Fact]
		public void MenuThatDoesNotHideThePreviousOneLeavesItShown()
		{
			Host.Reset();
			PopupMenu popupPrefab = MenuPrefab<PopupMenu>();
			popupPrefab.HidePreviousMenu = false;
			MenuManager manager = BuildGame(MenuPrefab<CutsceneControlMenu>(), popupPrefab);

			CutsceneControlMenu cutsceneMenu = manager.ActivateMenu<CutsceneControlMenu>();
			manager.ActivateMenu<PopupMenu>();

			Assert.True(cutsceneMenu.gameObject.activeSelf);
			Assert.False(cutsceneMenu.HasFocus);
		}

		[Fact]
		public void MenuKeptAliveIsReusedWhenOpenedAgain()
		{
			Host.Reset();
			PopupMenu popupPrefab = MenuPrefab<PopupMenu>();
			popupPrefab.KeepAlive = true;
			MenuManager manager = BuildGame(popupPrefab);

			PopupMenu popup = manager.ActivateMenu<PopupMenu>();
			manager.DeactivateMenu();
			Host.Frame();

			Assert.True(popup != null);
			Assert.False(popup.gameObject.activeSelf);
			Assert.Same(popup, manager.ActivateMenu<PopupMenu>());
			Assert.True(popup.gameObject.activeSelf);
		}

		// Callers subscribe each time they open a menu, so the handlers are dropped once called.
		[Fact]
		public void OnClosedIsRaisedOnceWhenDeactivateMenuPopsTheMenu()
		{
			Host.Reset();
			PopupMenu popupPrefab = MenuPrefab<PopupMenu>();
			popupPrefab.KeepAlive = true;
			MenuManager manager = BuildGame(popupPrefab);
			int closed = 0;

			manager.ActivateMenu<PopupMenu>().OnClosed += () => closed++;
			manager.DeactivateMenu();
			Assert.Equal(1, closed);

			manager.ActivateMenu<PopupMenu>();
			manager.DeactivateMenu();
			Assert.Equal(1, closed);
		}

		// The popup lies over a menu it leaves shown, and it is made first so that it updates
		// before that menu, which has the focus once the popup closes: one press closes one menu.
		[Theory]
		[InlineData(true, true, true, 1)]
		[InlineData(false, true, true, 2)]
		[InlineData(true, false, true, 2)]
		[InlineData(true, true, false, 2)]
		public void BackKeyClosesTheTopMenuWhereTheMenuAndTheManagerAllowIt(bool supportsBackButton, bool useBackToClose, bool useHardwareButtons, int menusLeft)
		{
			Host.Reset();
			PopupMenu popupPrefab = MenuPrefab<PopupMenu>();
			popupPrefab.HidePreviousMenu = false;
			MenuManager manager = BuildGame(MenuPrefab<CutsceneControlMenu>(), popupPrefab);
			manager.UseHardwareButtons = useHardwareButtons;
			PopupMenu popup = (PopupMenu)manager.InstantiateMenu(popupPrefab);
			popup.SupportsBackButton = supportsBackButton;
			popup.UseBackToClose = useBackToClose;
			manager.ActivateMenu<CutsceneControlMenu>();
			manager.ActivateMenu(popup);
			Host.Frame();

			PressBack();

			Assert.Equal(menusLeft, manager.MenuStack.Count);
		}

		// A menu that clears the stack is then alone on it, and no pause menu opens for an empty
		// stack.
		[Fact]
		public void MenuThatClearsTheStackIsAloneOnIt()
		{
			Host.Reset();
			PopupMenu popupPrefab = MenuPrefab<PopupMenu>();
			popupPrefab.ClearMenuStack = true;
			PauseMenu pausePrefab = BuildPauseMenu();
			MenuManager manager = BuildGame(MenuPrefab<CutsceneControlMenu>(), popupPrefab, pausePrefab);
			manager.PauseMenu = pausePrefab;

			PopupMenu popup = manager.ActivateMenu<PopupMenu>();
			Assert.Equal(new Menu[] { popup }, manager.MenuStack);
			Assert.Null(UnityEngine.Object.FindObjectOfType<PauseMenu>());

			manager.ActivateMenu<CutsceneControlMenu>();
			Assert.Same(popup, manager.ActivateMenu<PopupMenu>());
			Assert.Equal(new Menu[] { popup }, manager.MenuStack);
		}

		// Job 2: the pause menu opens over the game, mutes the audio and pauses; Resume closes it
		// and restores both.
		[Fact]
		public void PauseMenuMutesAndPausesUntilResumeIsTapped()
		{
			Host.Reset();
			PauseMenu pausePrefab = BuildPauseMenu();
			MenuManager manager = BuildGame(pausePrefab);
			manager.PauseMenu = pausePrefab;
			Host.Frame();

			PauseMenu pauseMenu = (PauseMenu)manager.ActivatePauseMenu();

			Assert.Same(pauseMenu, manager.ActiveMenu);
			Assert.Equal(0f, AudioManager.Instance.Volume);
			Assert.True(AwesomeCore.Instance.IsPaused);
			Assert.Equal(0f, Time.deltaTime);

			Tap(pauseMenu.buttonResume.transform.position);

			Assert.Null(manager.ActiveMenu);
			Assert.Equal(1f, AudioManager.Instance.Volume);
			Assert.False(AwesomeCore.Instance.IsPaused);
			Assert.True(Time.deltaTime > 0f);
		}

		[Theory]
		[InlineData("Restart", "LoadingTheCity")]
		[InlineData("Quit", "LoadingMainMenu")]
		public void PauseMenuButtonLoadsItsScene(string buttonName, string sceneName)
		{
			Host.Reset();
			bool sceneBuilt = false;
			Host.RegisterScene(sceneName, () => sceneBuilt = true);
			PauseMenu pausePrefab = BuildPauseMenu();
			MenuManager manager = BuildGame(pausePrefab);
			manager.PauseMenu = pausePrefab;
			Host.Frame();
			Menu pauseMenu = manager.ActivatePauseMenu();

			Tap(pauseMenu.transform.Find(buttonName).position);

			Assert.True(sceneBuilt);
			Assert.Equal(sceneName, Application.loadedLevelName);
		}

		// Job 3: a tap on a button clicks it, through GuiManager.
		[Fact]
		public void TapOnButtonRaisesOnClicked()
		{
			Host.Reset();
			BuildGame();
			Button button = BuildButton("Button", new Vector3(2f, 1f, 0f));
			var senders = new List<object>();
			button.OnClicked += sender => senders.Add(sender);

			Tap(button.transform.position);

			Assert.Equal(new object[] { button }, senders);
		}

		[Fact]
		public void ReleaseOffTheButtonIsNoClick()
		{
			Host.Reset();
			BuildGame();
			Button button = BuildButton("Button", new Vector3(2f, 1f, 0f));
			int clicks = 0;
			button.OnClicked += sender => clicks++;

			Hold(button.transform.position);
			Release(new Vector3(-2f, -1f, 0f));

			Assert.Equal(0, clicks);
			Assert.False(button.IsDown);
		}

		[Fact]
		public void DisabledGuiManagerGivesNoControlInput()
		{
			Host.Reset();
			BuildGame();
			Button button = BuildButton("Button", new Vector3(2f, 1f, 0f));
			int clicks = 0;
			button.OnClicked += sender => clicks++;
			GuiManager.Instance.enabled = false;

			Tap(button.transform.position);

			Assert.Equal(0, clicks);
			Assert.False(button.IsDown);
		}

		[Fact]
		public void TapOnNothingRaisesOnClickedNothing()
		{
			Host.Reset();
			BuildGame();
			Button button = BuildButton("Button", new Vector3(2f, 1f, 0f));
			int clicks = 0;
			int nothingClicks = 0;
			button.OnClicked += sender => clicks++;
			GuiManager.Instance.OnClickedNothing += () => nothingClicks++;

			Tap(new Vector3(-2f, -1f, 0f));

			Assert.Equal(0, clicks);
			Assert.Equal(1, nothingClicks);
		}

		// A 4-unit wide slider from 0 to 1; the held touch keeps setting it beyond its end.
		[Fact]
		public void SliderFollowsAHeldTouch()
		{
			Host.Reset();
			BuildGame();
			GameObject go = BuildControl("Slider", Vector3.zero, new Vector2(4f, 1f));
			Slider slider = go.AddComponent<Slider>();
			slider.Pointer = new GameObject("Pointer").AddComponent<SpriteRenderer>();
			slider.MinValue = 0f;
			slider.MaxValue = 1f;
			slider.RoundValue = false;
			go.SetActive(true);

			Hold(new Vector3(-1f, 0f, 0f));
			Assert.Equal(0.25f, slider.Value, 3);

			Hold(new Vector3(1f, 0.2f, 0f));
			Assert.Equal(0.75f, slider.Value, 3);
			Assert.Equal(1f, slider.Pointer.transform.position.x, 3);

			Hold(new Vector3(5f, 0f, 0f));
			Assert.Equal(1f, slider.Value, 3);
		}

		// A 4-unit high pedal resting at a quarter: held at three quarters it gives (0.75 - 0.25)
		// / 0.75 of full input, and once released it goes back to rest.
		[Fact]
		public void AccelerationSliderFollowsAHeldTouchAndReturnsToRest()
		{
			Host.Reset();
			BuildGame();
			AccelerationSlider pedal = BuildControl("Pedal", Vector3.zero, new Vector2(1f, 4f)).AddComponent<AccelerationSlider>();
			pedal.gameObject.SetActive(true);
			Host.Frame();

			Hold(new Vector3(0f, 1f, 0f));
			Assert.Equal(2f / 3f, pedal.Input, 3);

			Release(new Vector3(0f, 1f, 0f));
			Host.Run(2f);
			Assert.Equal(0.25f, pedal.PointerPosition, 3);
			Assert.Equal(0f, pedal.Input);
		}

		// Dragging from the top of the wheel to its right is a quarter turn clockwise, full right
		// steering; dragging on to the bottom keeps it at full right, and releasing returns it.
		[Fact]
		public void SteeringWheelFollowsAHeldTouchWithinMinusOneToOne()
		{
			Host.Reset();
			BuildGame();
			GameObject go = BuildControl("Wheel", Vector3.zero, new Vector2(2f, 2f));
			SteeringWheel wheel = go.AddComponent<SteeringWheel>();
			go.SetActive(true);

			Hold(new Vector3(0f, 0.8f, 0f));
			Hold(new Vector3(0.8f, 0f, 0f));
			Assert.InRange(wheel.SteeringAngle, 0.95f, 1f);

			Hold(new Vector3(0f, -0.8f, 0f));
			Assert.InRange(wheel.SteeringAngle, 0.95f, 1f);

			Release(new Vector3(0f, -0.8f, 0f));
			Host.Run(2f);
			Assert.InRange(wheel.SteeringAngle, 0f, 0.01f);
		}
	}
}
