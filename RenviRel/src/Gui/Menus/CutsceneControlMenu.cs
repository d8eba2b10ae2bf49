/*
 * Menu that only exposes a skip button for other code to hook.
 */
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;

namespace RenviRel.Gui.Menus
{
    public class CutsceneControlMenu : Menu
    {
        public Button ButtonSkip;
    }
}
