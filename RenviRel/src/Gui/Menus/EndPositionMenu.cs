/*
 * After a derby match, shows the player's finishing place as a sprite, plus a star bar for places
 * 1 to 3. Next, or a place with no sprite, moves on to GeneralGameOverMenu. OnStacked fetches the
 * current game mode as DerbyGameMode before calling Show, which depends on it.
 */
using ZalvaTor.Core;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    public class EndPositionMenu : Menu
    {
        public float GameOverCauseDisplayTime = 3f;

        public Button ButtonNext;

        public SpriteRenderer SpriteEndPosition;

        public SpriteRenderer SpriteDisqualificationPosition;

        public Sprite[] EndPositionSprites;
        
        public SegmentedBar StarsBar;
        
        public Transform StarsRoot;
        
        private DerbyGameMode gameMode;

        protected override void Awake()
        {
            base.Awake();

            ButtonNext.OnClicked += delegate
            {
                Manager<MenuManager>.Instance.ActivateMenu<GeneralGameOverMenu>();
            };
        }

        public override void OnStacked()
        {
            gameMode = Manager<GameModeManager>.Instance.GameMode as DerbyGameMode;

            Show();
        }

        public void Show()
        {
            int playerPosition = gameMode.FindPositionInRankings(gameMode.PlayerCar);
            int index = playerPosition - 1; // The End Position sprites are 0-based.
            
            // Places with no sprite skip this menu. Example: with 5 sprites, place 6 gives index
            // 5, which exceeds 4.
            if (index < 0 || index > EndPositionSprites.Length - 1)
            {
                Manager<MenuManager>.Instance.ActivateMenu<GeneralGameOverMenu>();
                return;
            }

            bool shouldShowStars = playerPosition <= 3;
            
            StarsRoot.gameObject.SetActive(shouldShowStars);
            // Places beyond 3 show the disqualification sprite instead of stars.
            SpriteDisqualificationPosition.gameObject.SetActive(!shouldShowStars);

            if (shouldShowStars)
            {
                // Place 1 gives 3 stars, place 2 gives 2 and place 3 gives 1.
                StarsBar.Segments = Mathf.Clamp(4 - playerPosition, 0, 3);
            }
            
            SpriteEndPosition.sprite = EndPositionSprites[index];
        }
    }
}
