/*
 * Rewarded-ad button that offers either the VC or the HC reward. The currency is picked from the
 * player's VC amount, and the matching ad placement is looked up. The button is shown only when
 * that ad can be shown and no tutorial is running. This check repeats on enable and whenever an ad
 * opens, closes or pays out a reward.
 */
using ZalvaTor.Gui.Components;
using Patches.Ads;
using RenviRel.Ads;
using RenviRel.Analytics;
using RenviRel.Management.Statistics;
using RenviRel.Management.Tutorials;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Components
{
	public class CurrencyRewardedAdButton : Button
	{
		public Transform ContentRoot;
		public Transform RootDiamonds;
		public Transform RootCoins;

		private CurrencyType currentCurrencyType;

		protected override void AwakeComponent()
		{
			base.AwakeComponent();
			
			OnClicked += delegate
			{
				ShowAd();
			};
		}

		private void UpdateUi()
		{
			// With fewer than 10 VC the VC ad is offered, otherwise the HC one. For example, 9 VC
			// picks VC and 10 picks HC.
			var showDiamonds = PlayerProfile.Instance.VCAmount < 10;
			var currencyType = showDiamonds ? CurrencyType.VC : CurrencyType.HC;
			SetCurrencyType(currencyType);
		}

		private void SetCurrencyType(CurrencyType currencyType)
		{
			currentCurrencyType = currencyType;
			
			// Both roots are hidden first, and SetVisible then reactivates only the one that
			// GetRoot returns for the current type.
			RootDiamonds.gameObject.SetActive(false);
			RootCoins.gameObject.SetActive(false);

			var ad = GetAd();
			var canShowAd = RenviRel.Ads.AdManager.Instance.CanShowAd(ad);
			SetVisible(canShowAd && !TutorialManager.IsTutorialInProgress);
		}

		private void SetVisible(bool visible)
		{
			var root = GetRoot();
			root.gameObject.SetActive(visible);
			ContentRoot.gameObject.SetActive(visible);
			collider.enabled = visible;
		}

		private void ShowAd()
		{
			var ad = GetAd();
			// Showing the ad goes through Patches.Ads.AdManager, while placement lookup and
			// CanShowAd use RenviRel.Ads.AdManager. Both are named in full because the type names
			// clash.
			Patches.Ads.AdManager.ShowAd(ad, true);
			
			AnalyticsManager.TrackEvent("misc:ads:rewarded:opened");
		}

		private AdPlacement GetAd()
		{
			var adManager = RenviRel.Ads.AdManager.Instance;
			return currentCurrencyType == CurrencyType.VC ? adManager.GetFreeVcAdPlacement() : adManager.GetFreeCoinsAdplacement();
		}

		private Transform GetRoot()
		{
			return currentCurrencyType == CurrencyType.VC ? RootDiamonds : RootCoins;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			
			RenviRel.Ads.AdManager.OnCurrencyRewarded += OnRewarded;
			Patches.Ads.AdManager.OnAdOpened += OnAdOpened;
			Patches.Ads.AdManager.OnAdClosed += OnAdClosed;
			UpdateUi();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			RenviRel.Ads.AdManager.OnCurrencyRewarded -= OnRewarded;
			Patches.Ads.AdManager.OnAdOpened -= OnAdOpened;
			Patches.Ads.AdManager.OnAdClosed -= OnAdClosed;
		}

		private void OnRewarded(CurrencyType currencyType, int amount)
		{
			UpdateUi();
		}

		private void OnAdOpened(AdPlacement adPlacement)
		{
			UpdateUi();
		}

		private void OnAdClosed(AdPlacement adPlacement)
		{
			UpdateUi();
		}
	}
}
