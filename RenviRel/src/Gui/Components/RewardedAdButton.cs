/*
 * Button that shows a rewarded ad for the placement named by AdPlacementName. It is visible only
 * while that placement exists, the ad can be shown and no tutorial is running. This is rechecked
 * on enable and whenever any ad opens or closes, and the button can pulse its scale while visible.
 */
using ZalvaTor.Gui.Components;
using ZalvaTor.Tools;
using Patches.Ads;
using RenviRel.Analytics;
using RenviRel.Management.Tutorials;
using UnityEngine;
using AdManager = Patches.Ads.AdManager;

namespace RenviRel.Gui.Components
{
	public class RewardedAdButton : Button
	{
		/// <summary>
		/// StartComponent overwrites this with the transform's scale, so the pulse runs from the
		/// authored scale to MaxPulsateScale.
		/// </summary>
		protected Vector3 MinPulsateScale = Vector3.one;
		public Vector3 MaxPulsateScale = new Vector3(1.2f, 1.2f, 1.2f);
		public bool Pulsate;
		public string AdPlacementName;
		public Transform Root;
		protected Transform Transform;
		private bool hasInitialized;
		private Coroutine pulse;

		protected override void AwakeComponent()
		{
			base.AwakeComponent();
			Transform = GetComponent<Transform>();

			OnClicked += sender => 
			{
				ShowAd();
			};
		}
		
		protected override void StartComponent()
		{
			base.StartComponent();
			hasInitialized = true;
			MinPulsateScale = Transform.localScale;
			UpdateUi();
		}

		protected void UpdateUi()
		{
			// UpdateUi does nothing until StartComponent has run, so the first check happens after
			// MinPulsateScale has been captured.
			if (!hasInitialized)
			{
				return;
			}

			var ad = AdManager.GetAdPlacement(AdPlacementName);
			if (ad == null)
			{
				// An unknown placement name hides the button.
				SetActive(false);
				return;
			}

			var canShowAd = AdManager.Instance.CanShowAd(ad);
			bool isTutorialInProgress = TutorialManager.IsTutorialInProgress;
			SetActive(canShowAd && !isTutorialInProgress);
		}

		#region AnimationCode
		
		private void PulsateInternal()
		{
			// Pulses between MinPulsateScale and MaxPulsateScale with no end; a pulse already
			// running is stopped first.
			if (pulse != null)
				StopCoroutine(pulse);
			pulse = StartCoroutine(MotionTools.Pulsate(1, float.PositiveInfinity, delegate(float t) { Transform.localScale = Vector3.Lerp(MinPulsateScale, MaxPulsateScale, t); }));
		}
		
		#endregion

		protected void ShowAd()
		{
			var ad = AdManager.GetAdPlacement(AdPlacementName);
			if (ad == null)
			{
				return;
			}

			AdManager.ShowAd(ad, true);			
			AnalyticsManager.TrackEvent("misc:ads:rewarded:opened");
		}

		protected void SetActive(bool isActive)
		{
			Root.gameObject.SetActive(isActive);
			collider.enabled = isActive;

			// Each refresh that shows the button with Pulsate set starts the pulse over from the
			// beginning.
			if (isActive && Pulsate)
			{
				PulsateInternal();
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			
			AdManager.OnAdOpened += OnAdOpened;
			AdManager.OnAdClosed += OnAdClosed;
			UpdateUi();
		}

		private void OnAdOpened(AdPlacement placement)
		{
			UpdateUi();
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			AdManager.OnAdOpened -= OnAdOpened;
			AdManager.OnAdClosed -= OnAdClosed;
		}

		private void OnAdClosed(AdPlacement placement)
		{
			UpdateUi();
		}
	}
}
