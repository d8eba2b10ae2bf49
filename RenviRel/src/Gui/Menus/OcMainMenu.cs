using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Ads;
using RenviRel.Gameplay.Missions;
using RenviRel.Gui.Menus.Garage;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// The main menu. Career opens the mission map; Endless makes the endless mission current and
	/// opens the garage, which leads on to the boost shop and the mission. It also creates the
	/// profile bar that the later screens use.
	/// </summary>
	public class OcMainMenu : Menu
	{
		public Button ButtonCareer;
		public Button ButtonEndless;

		public DerbyMission EndlessMission;

		protected override void Awake()
		{
			base.Awake();

			PlayerProfileBar.CreateInstance();

			ButtonCareer.OnClicked += OnButtonCareerClicked;
			ButtonEndless.OnClicked += OnButtonEndlessClicked;
		}

		public override void OnStacked()
		{
			AdManager.Instance.ShowMainMenuAd();
		}

		private void OnButtonCareerClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.ActivateMenu<MissionSelectMenu>();
		}

		private void OnButtonEndlessClicked(GuiComponent sender)
		{
			MissionManager.Mission = EndlessMission;

			CarSelectionMenu carSelectionMenu = Manager<MenuManager>.Instance.ActivateMenu<CarSelectionMenu>();
			carSelectionMenu.SetNextButtonVisible(true);
			carSelectionMenu.SetHeaderType(CarSelectionMenu.HeaderType.Endless);
		}
	}
}
