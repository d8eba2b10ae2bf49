/*
 * A menu whose buttons start a chosen mission directly. Each click handler passes its
 * inspector-assigned Mission to StartMission, which hands it to MissionManager and then loads the
 * "TheCity" scene. The back button only pops this menu through MenuManager.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;

namespace RenviRel.Gui.Menus
{
    /// <summary>
    /// A menu to start direct gameplay mission without going through the mission select menu
    /// </summary>
    public class QuickGameMenu : Menu
    {
        public Button ButtonBankRobberClassic;
        public Button ButtonBankRobberEasy;
        public Button ButtonBack;

        public Mission BankRobberClassicMission;
        public Mission BankRobberEasyMission;
        public Mission DestructionMission;

        protected override void Awake()
        {
            base.Awake();

            // Handlers are attached once per menu instance in Awake, after the base Menu setup has
            // run.
            ButtonBankRobberClassic.OnClicked += OnBankRobberClassicClicked;
            ButtonBankRobberEasy.OnClicked += OnBankRobberEasyClicked;
            ButtonBack.OnClicked += OnBackClicked;
        }
        
        private void OnBankRobberClassicClicked(GuiComponent sender)
        {
            StartMission(BankRobberClassicMission);
        }

        private void OnBankRobberEasyClicked(GuiComponent sender)
        {
            StartMission(BankRobberEasyMission);
        }

        private void OnDestructionClicked(GuiComponent sender)
        {
            StartMission(DestructionMission);
        }

        private void OnBackClicked(GuiComponent sender)
        {
            MenuManager menuManager = MenuManager.Instance;
            menuManager.DeactivateMenu();
        }

        private void StartMission(Mission mission)
        {
            // The mission is registered before LoadLevel is called; what the true argument does is
            // decided inside MissionManager.
            MissionManager.SetMission(mission, true);
            AwesomeCore.Instance.LoadLevel("TheCity");
        }
    }
}
