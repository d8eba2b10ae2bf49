namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	/// <summary>
	/// Base of the uGUI contents: shown in the same MessageBox as any other content, with
	/// System.Action button events.
	/// </summary>
	public abstract class MessageBoxPanel : MessageBoxContent
	{
		protected virtual void Awake()
		{
		}

		/// <summary>
		/// The handler runs first, then the owning box closes.
		/// </summary>
		protected void FireButtonEvent(System.Action eventHandler)
		{
			FireButtonEvent(eventHandler != null ? new ButtonClickedHandler(eventHandler) : null);
		}

		public void Close()
		{
			MessageBox.Close();
		}
	}
}
