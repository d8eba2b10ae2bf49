namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// The uGUI button of the message box panels.
	/// </summary>
	public class NpButton : UnityEngine.UI.Button
	{
	}
}
