/*
 * Standard text content for the message box. Show sets the message and picks which buttons are
 * visible. Each button click goes to FireButtonEvent with the matching event, which raises it and
 * then closes the box only if this content is still the current one. UnbindEvents clears all three
 * button events on top of the base cleanup.
 */
using ZalvaTor.Gui.Components;
using UnityEngine;


namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	public sealed class DefaultMessageBoxContent : MessageBoxContent
	{
		public event ButtonClickedHandler OnOKClicked;
		public event ButtonClickedHandler OnYesClicked;
		public event ButtonClickedHandler OnNoClicked;

		public enum MessageBoxOptions
		{
			OK,
			YesNo,
			/// <summary>
			/// With None every visibility check below is false, so all three buttons are hidden.
			/// </summary>
			None
		}
		
		public TextMesh TextMessage;
		
		[SerializeField]
		private Button ButtonOK;
		
		[SerializeField]
		private Button ButtonYes;
		
		[SerializeField]
		private Button ButtonNo;
		
		private void Awake()
		{
			ButtonOK.OnClicked += OnButtonOKClicked;
			ButtonYes.OnClicked += OnButtonYesClicked;
			ButtonNo.OnClicked += OnButtonNoClicked;
		}
		
		public void Show(MessageBoxOptions options)
		{
			// A null text keeps whatever TextMessage already shows.
			Show(null, options);
		}
		
		public void Show(string text, MessageBoxOptions options)
		{
			if (this.TextMessage != null && text != null)
				this.TextMessage.text = text;
			
			ButtonYes.gameObject.SetActive(options == MessageBoxOptions.YesNo);
			ButtonNo.gameObject.SetActive(options == MessageBoxOptions.YesNo);
			ButtonOK.gameObject.SetActive(options == MessageBoxOptions.OK);
		}
		
		void OnButtonOKClicked (GuiComponent sender)
		{
			FireButtonEvent(OnOKClicked);
		}

		void OnButtonYesClicked (GuiComponent sender)
		{
			FireButtonEvent(OnYesClicked);
		}

		void OnButtonNoClicked (GuiComponent sender)
		{
			FireButtonEvent(OnNoClicked);
		}
		
		public override void UnbindEvents()
		{
			base.UnbindEvents();
			
			// Unbind events.
			OnOKClicked = null;
			OnYesClicked = null;
			OnNoClicked = null;
		}
	}
}
