/*
 * Draws a row of page indicator sprites and tracks which page is selected. Setting PageCount
 * rebuilds the indicators, centres them on PageIndicatorsRoot and selects page 0. SetPage, or a
 * click on an indicator's Button, swaps the active sprite and raises OnPageSelected.
 */
using System.Collections.Generic;
using RenviRel.Gui;
using UnityEngine;
using ZalvaTor.Gui.Components;
using Core = ZalvaTor.Core;

namespace RenviRel.Gui.Components
{
	public class Carousel : MonoBehaviour
	{
		public delegate void PageSelectedDelegate(int pageIndex);

		public class PageIndicator
		{
			public int Index;
			public GameObject GameObject;
			public SpriteRenderer Renderer;
			public Button Button;

			public Transform Transform
			{
				get
				{
					return GameObject.transform;
				}
			}
		}

		public event PageSelectedDelegate OnPageSelected;

		public Sprite InactiveIndicatorSprite;
		public Sprite ActiveIndicatorSprite;
		public Transform PageIndicatorsRoot;
		public Vector3 IndicatorSpacing = new Vector3(5.0f, 0.0f);

		private int pageCount;
		/// <summary>
		/// -1 means no page is selected, which makes CurrentIndicator return null.
		/// </summary>
		private int currentPageIndex = -1;
		private List<PageIndicator> indicators;

		public int PageCount
		{
			get
			{
				return pageCount;
			}
			set
			{
				SetTotalPages(value);
			}
		}

		public PageIndicator CurrentIndicator
		{
			get
			{
				return GetIndicator(currentPageIndex);
			}
		}

		public void SetPage(int index)
		{
			// An index outside 0 to pageCount - 1, or the page already selected, is ignored, so
			// OnPageSelected fires only on a real change.
			if (index < 0 || index > pageCount - 1 || index == currentPageIndex)
				return;

			if (CurrentIndicator != null)
			{
				CurrentIndicator.Renderer.sprite = InactiveIndicatorSprite;
			}

			currentPageIndex = index;
			CurrentIndicator.Renderer.sprite = ActiveIndicatorSprite;

			if (OnPageSelected != null)
				OnPageSelected(currentPageIndex);
		}

		public void SetTotalPages(int pageCount)
		{
			this.pageCount = pageCount;
			// Clearing the selection first lets the following SetPage(0) pass the same-page check.
			// With zero pages the call is rejected and nothing is selected.
			currentPageIndex = -1;
			CreateIndicators();

			SetPage(0);
		}

		private void CreateIndicators()
		{
			if (indicators != null)
			{
				DestroyRenderers();
			}

			indicators = new List<PageIndicator>(pageCount);

			for (var i = 0; i < pageCount; ++i)
			{
				var indicator = CreateIndicator();
				indicator.Index = i;
				var go = indicator.GameObject;
				go.transform.parent = PageIndicatorsRoot;
				go.transform.localPosition = Vector3.zero;
				go.layer = Core.Manager<ZalvaTor.Gui.GuiManager>.Instance.GuiLayer;
				indicators.Add(indicator);
			}

			CenterIndicators();
		}

		private PageIndicator CreateIndicator()
		{
			// The name is the list count before this indicator is added, which equals its index.
			var indicator = new PageIndicator { GameObject = new GameObject(indicators.Count.ToString()) };
			indicator.Renderer = indicator.GameObject.AddComponent<SpriteRenderer>();
			indicator.Renderer.sprite = InactiveIndicatorSprite;
			indicator.Button = indicator.GameObject.AddComponent<Button>();
			// The delegate captures this indicator, so a click selects its own page.
			indicator.Button.OnClicked += delegate { OnIndicatorClicked(indicator); };
			return indicator;
		}

		[ContextMenu("Center indicators")]
		private void CenterIndicators()
		{
			// First calculate the bounds by placing all indicators next to another
			var bounds = new Bounds(PageIndicatorsRoot.position, Vector3.zero);
		
			for (var i = 0; i < indicators.Count; ++i)
			{
				var indicator = indicators[i];
				var indicatorPosition = Vector3.zero;
				
				// Indicators are laid out from local zero in steps of IndicatorSpacing, so the
				// i-th one sits at i times the spacing before centring.
				if (i > 0)
				{
					var prevIndicator = indicators[i - 1];
					indicatorPosition = prevIndicator.Transform.localPosition + IndicatorSpacing;
				}
				
				indicator.Transform.localPosition = indicatorPosition;
				bounds.Encapsulate(indicator.Renderer.bounds);
			}
			
			// Next, reposition all indicators to center accordingly
			Vector3 centeringOffset = PageIndicatorsRoot.position - bounds.center;
			
			// Every indicator is then moved by the offset from the bounds centre to the root. With
			// an unscaled, unrotated root, three sprites 2 units wide and spaced 5 apart span -1
			// to 11 around the root. The centre is 5, so they move by -5 and end at -5, 0 and 5.
			for (var i = 0; i < indicators.Count; ++i)
			{
				var indicator = indicators[i];
				var indicatorPosition = indicator.Transform.position;
				indicatorPosition += centeringOffset;
				indicator.Transform.position = indicatorPosition;
			}
		}

		private void DestroyRenderers()
		{
			if (indicators == null)
				return;

			for (var i = 0; i < indicators.Count; ++i)
			{
				var indicator = indicators[i];
				Destroy(indicator.GameObject);
			}
			indicators = null;
		}

		private PageIndicator GetIndicator(int index)
		{
			if (index < 0 || index > indicators.Count - 1)
				return null;
			return indicators[index];
		}

		private void OnIndicatorClicked(PageIndicator indicator)
		{
			SetPage(indicator.Index);
		}
	}
}
