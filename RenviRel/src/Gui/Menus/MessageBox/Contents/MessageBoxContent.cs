using UnityEngine;
using RenviRel.Gui.MessageBox;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	public abstract class MessageBoxContent : MonoBehaviour
	{
		public RenviRel.Gui.MessageBox.MessageBox MessageBox { get; set; }
		
		public delegate void ButtonClickedHandler();
		public event ButtonClickedHandler OnClosed;

		public bool DisableBackButton;

		protected void FireButtonEvent(ButtonClickedHandler eventHander)
		{
			// Send message before we close the box, so anyone catching
			// this event has a chance to cancel it.
			if (eventHander != null)	
				eventHander();

			// Closes the box only when this content is still the one shown, so a handler that
			// swapped in new content keeps it open.
			RenviRel.Gui.MessageBox.MessageBox messageBox = RenviRel.Gui.MessageBox.MessageBox.Instance;
			if (messageBox != null && messageBox.MessageBoxContent == this)
				MessageBox.Close();
		}

		bool isShuttingDown;
		void OnDisable()
		{
			// During application quit OnDisable also runs, so OnClosed is skipped there.
			if (isShuttingDown) return;
			
			if (OnClosed != null)
				OnClosed();
		}

		void OnApplicationQuit()
		{
			isShuttingDown = true;
		}

		public virtual void UnbindEvents()
		{
		}

		/// <summary>
		/// Clearing OnClosed after firing stops a later OnDisable from raising it a second time.
		/// </summary>
		public void FireClosedEvent()
		{
			if (OnClosed != null)
				OnClosed();
			
			// Unbind the events.
			OnClosed = null;
		}
	}
}
