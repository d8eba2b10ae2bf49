using ZalvaTor.Core;
using ZalvaTor.Gui.Menus;
using RenviRel.Gui.Components;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.MessageBox;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Management
{
    public class OcMenuManager : MenuManager
    {
        static OcMenuManager instance;
        /// <summary>
        /// Caches the shared MenuManager instance cast to this type; the cast throws if the
        /// registered menu manager is a different MenuManager.
        /// </summary>
        public new static OcMenuManager Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                instance = (OcMenuManager)ZalvaTor.Core.Manager<MenuManager>.Instance;
                return instance;
            }
        }

        // Components
        [Header("Components")]
        public UpgradeInstalledNotifier UpgradeInstallerNotifier;
        public BuyConfirmationMessageBoxContent BuyConfirmationContent;
        public RewardReceivedMessageBoxContent RewardReceivedContent;
        public LevelUpRewardMessageBoxContent LevelUpRewardContent;

        protected override void AwakeManager()
        {
            base.AwakeManager();
            // Instantiate the upgrade installed notifier
            Instantiate(UpgradeInstallerNotifier);
        }

        public override void ActivateMenu(Menu menu)
        {
            // Close the messagebox (if any) when going into a new menu
            RenviRel.Gui.MessageBox.MessageBox msgBox = RenviRel.Gui.MessageBox.MessageBox.Instance;
            // Only a focused message box is closed, so a leftover prompt can't sit above the new
            // menu.
            if (msgBox != null && msgBox.HasFocus)
            {
                msgBox.Close();
            }
            base.ActivateMenu(menu);
        }
        protected override void FireOnChangedEvent(Menu menu)
        {
            // Don't trigger this event for messageboxes
            if (RenviRel.Gui.MessageBox.MessageBox.Instance != null && menu == RenviRel.Gui.MessageBox.MessageBox.Instance)
            {
                return;
            }

            // OK
            base.FireOnChangedEvent(menu);
        }

        /// <summary>
        /// Editor context-menu helpers for previewing the reward boxes.
        /// </summary>
        [ContextMenu("Test - Show currency reward")]
        void ShowTestReward()
        {
            ShowRewardReceived(CurrencyType.Dollars, 1337);
        }

        [ContextMenu("Test - Show level up reward")]
        void ShowTestLevelUp()
        {
            ShowLevelUpReward(5, 10, 200);
        }

        /// <summary>
        /// Displays a message to the user informing him about the insufficiency of a certain currency type.
        /// <para/>If in-app purchases are enabled, a "Buy" button will be provided.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MessageBox ShowInsufficientCurrency(CurrencyType type)
        {
            // Start by preparing a message stating that our currency is insufficient
            ShopManager shopManager = ZalvaTor.Core.Manager<ShopManager>.Instance;
            bool isBillingEnabled = shopManager.IsBillingEnabled();

            // Determine currency name adding appropriate article to it.
            Currency currency = shopManager.GetCurrencyInfo(type);
            string message = string.Format(
                "Insufficient <color={0}>{1}</color>.",
                currency.TextColor.ToHex(),
                currency.NamePlural
                );

            // Add second part that offers a way to the shop
            if (isBillingEnabled)
            {
                // The question text matches the Yes/No buttons the string overload shows only when
                // billing is enabled.
                message += "\nWould you like to go to the shop?";
            }

            // Display
            return ShowInsufficientCurrency(message);
        }

        /// <summary>
        /// Displays a custom message to the user informing him about the insufficiency of 
        /// a certain currency.
        /// <para/>If in-app purchases are enabled, a "Buy" button will be provided that will
        /// automatically jump to the ShopMenu if clicked.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static MessageBox ShowInsufficientCurrency(string text)
        {
            // Different messagebox options depending on whether the shop is enabled or not.
            ShopManager shopManager = ZalvaTor.Core.Manager<ShopManager>.Instance;
            bool isBillingEnabled = shopManager.IsBillingEnabled();

            // Alert prompt the user
            MessageBox alertBox;
            if (isBillingEnabled)
            {
                alertBox = MessageBox.Show(text, MessageBox.MessageBoxOptions.YesNo);
                alertBox.OnYesClicked += () => Manager<MenuManager>.Instance.ActivateMenu<ShopMenu>();
            }
            else
            {
                alertBox = MessageBox.Show(text, MessageBox.MessageBoxOptions.Ok);
            }
            return alertBox;
        }

        /// <summary>
        /// Displays a message informing the user that the entry fee can't be paid.
        /// </summary>
        /// <returns></returns>
        public static MessageBox ShowInsufficientCurrencyForFee()
        {
            bool isBillingEnabled = ZalvaTor.Core.Manager<ShopManager>.Instance.IsBillingEnabled();

            // Elaborate on why I'm not going to let you play
            string message = "<color=orange>Insufficient funds</color> to pay for the entry fee.";

            // Add second part that offers a way to the shop
            if (isBillingEnabled)
            {
                message += "\nWould you like to go to the shop?";
            }

            // Let it be known that we can't afford the disgusting entry fee
            return ShowInsufficientCurrency(message);
        }

        /// <summary>
        /// Hides the title and configures the content; callers subscribe to OnYesClicked on the
        /// returned content to act on confirmation.
        /// </summary>
        public static BuyConfirmationMessageBoxContent ShowPurchaseConfirmation(CurrencyType currencyType, int price)
        {
            BuyConfirmationMessageBoxContent buyPrompt = MessageBox.Show<BuyConfirmationMessageBoxContent>(Instance.BuyConfirmationContent);
            buyPrompt.MessageBox.ShowTitle = false;
            buyPrompt.Configure(currencyType, price);
            return buyPrompt;
        }

        /// <summary>
        /// Offers Yes/No to continue offline, or just OK; callers must handle the Yes themselves.
        /// </summary>
        public static MessageBox ShowGameServiceLoginFailed(bool showContinueOffline)
        {
            RenviRel.Social.GameServiceManager gsm = ZalvaTor.Core.Manager<RenviRel.Social.GameServiceManager>.Instance;
            RenviRel.Social.Services.GameService gs = gsm.GameService;
            // Falls back to a generic name when no game service is set.
            string gsName = gs != null ? gs.ScreenName : "game service";
            MessageBox mb;
            if (showContinueOffline)
            {
                string msg = string.Format(
                   "There was a problem signing in to {0}.\n\nContinue offline?",
                   gsName
                   );
                mb = MessageBox.Show(msg, MessageBox.MessageBoxOptions.YesNo);
            }
            else
            {
                string msg = string.Format(
                   "There was a problem signing in to {0}.\n\nPlease try again later.",
                   gsName
                   );
                mb = MessageBox.Show(msg, MessageBox.MessageBoxOptions.Ok);
            }
            return mb;
        }

        /// <summary>
        /// Displays a message box informing the user that he's been credited with an amount of currency.
        /// </summary>
        /// <param name="currencyType">Currency awarded</param>
        /// <param name="rewardedAmount">Amount of currency awarded</param>
        /// <returns></returns>
        public static RewardReceivedMessageBoxContent ShowRewardReceived(CurrencyType currencyType, int rewardedAmount)
        {
            RewardReceivedMessageBoxContent rewardReceivedBox = MessageBox.Show<RewardReceivedMessageBoxContent>(Instance.RewardReceivedContent);
            rewardReceivedBox.SetRewardedAmount(currencyType, rewardedAmount);
            rewardReceivedBox.MessageBox.ShowTitle = false;
            return rewardReceivedBox;
        }

        /// <summary>
        /// Displays a message box commemorating the player for his new level.
        /// </summary>
        /// <param name="currentLevel">Current level the player is on</param>
        /// <param name="nextRewardLevel">Next level the player will get a reward at (if any)</param>
        /// <param name="rewardAmount">Amount (in dollars) the player was awarded with</param>
        /// <returns></returns>
        public static LevelUpRewardMessageBoxContent ShowLevelUpReward(int currentLevel, int nextRewardLevel, int rewardAmount)
        {
            LevelUpRewardMessageBoxContent lvlUpRewBox = MessageBox.Show<LevelUpRewardMessageBoxContent>(Instance.LevelUpRewardContent);
            lvlUpRewBox.Show(currentLevel, nextRewardLevel, rewardAmount);
            return lvlUpRewBox;
        }
    }
}
