/*
 * Steps the player through tutorial pages, which are the child transforms of TextsRoot, and shows
 * one page at a time. Each time the menu is stacked it goes back to the first page. SetTextIndex
 * swaps the visible page, decides which of Back, Next and Start appear, and updates the step
 * counter. Start closes the menu.
 */
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using RenviRel.Gameplay.GameModes;
using RenviRel.Gameplay.GameModes.Derby;
using UnityEngine;

namespace RenviRel.Gui.Menus.GameModes.Endless
{
    public class EndlessTutorialMenu : Menu
    {
		public Button ButtonBack;
		public Button ButtonNext;
		public Button ButtonStart;
		public Transform TextsRoot;
		public TextMesh TextCurrentStep;
		private List<Transform> texts;
		public List<Transform> GameServiceTexts;
		/// <summary>
		/// -1 means no page has been shown yet, so SetTextIndex has nothing to hide. After that,
		/// the value keeps the last page across visits, so the page left open is hidden on the next
		/// stacking.
		/// </summary>
		private int textIndex = -1;

		private Transform CurrentText
		{
			get
			{
				return texts != null && texts.Count > 0 ? texts[textIndex] : null;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			ButtonBack.OnClicked += OnButtonBackClicked;
			ButtonNext.OnClicked += OnButtonNextClicked;
			ButtonStart.OnClicked += OnButtonStartClicked;

			CacheTexts();
		}

		public override void OnStacked()
		{
			ButtonBack.gameObject.SetActive(true);
			ButtonNext.gameObject.SetActive(true);
			ButtonStart.gameObject.SetActive(false);

			SetTextIndex(0);
		}

		private void CacheTexts()
		{
			texts = new List<Transform>();
			foreach (Transform child in TextsRoot)
			{
				texts.Add(child);
			}
		}

		/// <summary>
		/// There is no bounds check here. The index stays in range only because Back is hidden on
		/// page 0 and Next on the last page. With 4 pages and index 3, Back and Start show, Next
		/// hides and the label reads 4/4.
		/// </summary>
		private void SetTextIndex(int index)
		{
			if (textIndex != -1)
			{
				CurrentText.gameObject.SetActive(false);
			}

			textIndex = index;

			CurrentText.gameObject.SetActive(true);

			ButtonBack.gameObject.SetActive(textIndex > 0);
			ButtonNext.gameObject.SetActive(textIndex < texts.Count - 1);
			ButtonStart.gameObject.SetActive(textIndex == texts.Count - 1);

			TextCurrentStep.text = string.Format("{0}/{1}", textIndex + 1, texts.Count);
		}

		private void OnButtonBackClicked(GuiComponent sender)
		{
			SetTextIndex(textIndex - 1);
		}

		private void OnButtonNextClicked(GuiComponent sender)
		{
			SetTextIndex(textIndex + 1);
		}

		private void OnButtonStartClicked(GuiComponent sender)
		{
			Manager<MenuManager>.Instance.DeactivateMenu();
		}
	}
}
