/*
 * Shows why a derby game ended, then closes itself. On stacking it reads the cause from the
 * current DerbyGameMode. Only PlayerRearWheelsGone has a panel; it is shown and the menu is
 * deactivated after three seconds.
 */
using System.Collections;
using ZalvaTor.Core;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
    public class GameOverCauseMenu : Menu
    {
        public Transform CauseRearWheelsGone;

        public override void OnStacked()
        {
            var derbyGameMode = (DerbyGameMode)Manager<ZalvaTor.Gameplay.GameMode.GameModeManager>.Instance.GameMode;
            var cause = derbyGameMode.GameOverCause;
            Debug.Log("Game over cause: " + cause);
            // Any other cause shows nothing and starts no timed close here.
            switch (cause)
            {
                case GameOverCause.PlayerRearWheelsGone:
                    ShowRearWheelsGone();
                    break;
            }
        }

        private void ShowRearWheelsGone()
        {
            CauseRearWheelsGone.gameObject.SetActive(true);
            StartDelayedClose();
        }

        private void StartDelayedClose()
        {
            StartCoroutine(UpdateDelayedClose());
        }

        private IEnumerator UpdateDelayedClose()
        {
            yield return new WaitForSeconds(3f);
            Manager<MenuManager>.Instance.DeactivateMenu();
        }
    }
}
