using ZalvaTor.Core;
using ZalvaTor.Gui;
using RenviRel.Gui.Menus.MessageBox.Contents;
using UnityEngine;
using ZalvaTor.Gui.Menus;

namespace RenviRel.Gui.MessageBox
{
	public class MessageBox : Menu
	{
		public Transform ContentRoot;

		public DefaultMessageBoxContent DefaultContent;
		public RewardReceivedMessageBoxContent RewardReceivedContent;

		public MessageBoxContent MessageBoxContent { get; private set; }
		
		static MessageBox instance;
		public static MessageBox Instance
		{
			get { return instance; }
		}

		protected override void Awake()
		{
			base.Awake();
			// The last box to wake becomes the static instance that the text-only Show relies on.
			instance = this;

			HidePreviousMenu = false;
		}

		/// <summary>
		/// Any leftover content is destroyed without a closed event, and the static instance is
		/// cleared.
		/// </summary>
		public override void OnStacked()
		{
			DestroyContent(false);

			if (instance == this)
				instance = null;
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

		public static DefaultMessageBoxContent Show(string text, DefaultMessageBoxContent.MessageBoxOptions options)
		{
			// Needs Instance to be set already, because DefaultContent is read from it before the
			// box is shown.
			var content = MessageBox.Show(Instance.DefaultContent);
			content.Show(text, options);
			return content;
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
