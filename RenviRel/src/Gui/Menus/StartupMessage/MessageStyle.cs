namespace RenviRel.Gui.Menus.StartupMessage
{
	/// <summary>
	/// Look of the startup message: Terms emphasises OK, Update emphasises More info. The remote
	/// setting names it ("terms" or "update").
	/// </summary>
	public enum MessageStyle
	{
		Terms,
		Update
	}
}
