/*
 * Message box content that names and pictures a rewarded boost. Pressing OK raises OnOkClicked
 * through the base FireButtonEvent.
 */
using System;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Menus.MessageBox.Contents;
using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus.BoostShop
{
    public class BoostRewardedMessageBoxContent : MessageBoxPanel
    {
        public Text BoostNameText;
        
        public Image BoostImage;
        
        public NpButton OkButton;
        
        public event Action OnOkClicked;

        protected override void Awake()
        {
            base.Awake();
            
            OkButton.onClick.AddListener(OnOkButtonClicked);
        }

        public void SetRewardedBoost(CarBoost boost)
        {
            // The boost must not be null.
            BoostNameText.text = boost.Name;
            BoostImage.sprite = boost.Icon;
        }

        private void OnOkButtonClicked()
        {
            FireButtonEvent(OnOkClicked);
        }
    }
}
