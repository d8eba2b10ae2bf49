using ZalvaTor.Core;
using ZalvaTor.Gui;
using RenviRel.Gui.Menus.MessageBox.Contents;
using UnityEngine;
using ZalvaTor.Gui.Menus;

namespace RenviRel.Gui.MessageBox
{
	public class MessageBox : Menu
	{
		/// <summary>
		/// In the order of DefaultMessageBoxContent.MessageBoxOptions, which the text is shown with.
		/// </summary>
		public enum MessageBoxOptions
		{
			Ok,
			YesNo
		}

		public Transform ContentRoot;
		public TextMesh TitleText;

		public DefaultMessageBoxContent DefaultContent;
		public RewardReceivedMessageBoxContent RewardReceivedContent;

		public MessageBoxContent MessageBoxContent { get; private set; }

		public bool ShowTitle
		{
			set { TitleText.gameObject.SetActive(value); }
		}

		/// <summary>
		/// The Yes button of the text content shown, so the handlers go with that content.
		/// </summary>
		public event MessageBoxContent.ButtonClickedHandler OnYesClicked
		{
			add { ((DefaultMessageBoxContent)MessageBoxContent).OnYesClicked += value; }
			remove { ((DefaultMessageBoxContent)MessageBoxContent).OnYesClicked -= value; }
		}
		
		static MessageBox instance;
		public static MessageBox Instance
		{
			get { return instance; }
		}

		protected override void Awake()
		{
			base.Awake();
			// The last box to wake becomes the static instance.
			instance = this;

			HidePreviousMenu = false;
		}

		/// <summary>
		/// Any leftover content is destroyed without a closed event, and the stacked box becomes
		/// the static instance.
		/// </summary>
		public override void OnStacked()
		{
			DestroyContent(false);

			instance = this;
		}

		/// <summary>
		/// Unstacking counts as closing, so listeners get OnClosed before the content is destroyed.
		/// </summary>
		public override void OnUnstacked()
		{
			DestroyContent(true);
		}

		void DestroyContent(bool fireClosedEvent)
		{
			if (MessageBoxContent)
			{
				if (fireClosedEvent)
					MessageBoxContent.FireClosedEvent();

				MessageBoxContent.UnbindEvents();

				Destroy(MessageBoxContent.gameObject);
			}
		}

		static MessageBox Show()
		{
			MenuManager menuManager = Manager<MenuManager>.Instance;
			Menu current = menuManager.ActiveMenu;

			MessageBox result;
			// Reuses a box that is already on top instead of stacking a second one.
			if (current is MessageBox)
			{
				result = current as MessageBox;
			}
			else
			{
				result = menuManager.ActivateMenu<MessageBox>();
			}

			return result;
		}

		public static T Show<T>(T contentPrefab) where T : MessageBoxContent
		{
			MessageBox box = Show();
			return box.SetContent(contentPrefab);
		}

		public static MessageBox Show(string text)
		{
			return Show(text, MessageBoxOptions.Ok);
		}

		public static MessageBox Show(string text, MessageBoxOptions options)
		{
			return Show(null, text, options);
		}

		/// <summary>
		/// A null title hides the title.
		/// </summary>
		public static MessageBox Show(string title, string text, MessageBoxOptions options)
		{
			// DefaultContent is read from the box once it is shown, so the box exists.
			MessageBox box = Show();
			box.SetContent(box.DefaultContent).Show(text, (DefaultMessageBoxContent.MessageBoxOptions)options);
			box.TitleText.text = title;
			box.ShowTitle = title != null;
			return box;
		}

		public T SetContent<T>(T contentPrefab) where T : MessageBoxContent
		{
			// Destroy previous content.
			DestroyContent(true);

			// Instantiate content.
			var instantiated = (T) Instantiate(contentPrefab);

			// Parent it correctly.
			Transform instantiatedTransform = instantiated.transform;
			instantiatedTransform.parent = ContentRoot;
			// Layout values are copied from the prefab so the content sits inside ContentRoot as
			// it was designed.
			instantiatedTransform.localPosition = contentPrefab.transform.localPosition;
			instantiatedTransform.localScale = contentPrefab.transform.localScale;
			instantiatedTransform.localRotation = contentPrefab.transform.localRotation;

			// Bind provided MessageBox contents as menu.
			instantiated.MessageBox = this;
			this.MessageBoxContent = instantiated;
			
			return instantiated;
		}
	}
}
