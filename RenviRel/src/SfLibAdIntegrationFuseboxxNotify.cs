using UnityEngine;

/// <summary>
/// The Fuse integration for rewarded placements that first asks the player, with the texts
/// SfFuseboxxConfig read, whether to watch the video; a no ends the show without one. When the
/// game asks with a prompt of its own (SfFuseboxxConfig._customPrompt) the video plays at once.
/// </summary>
public class SfLibAdIntegrationFuseboxxNotify : SfLibAdIntegrationFuseboxx
{
	public override string getName()
	{
		return "fuse-notify";
	}

	public override bool checkSupport( SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		return rw != SfAd.Rewards.Disabled && base.checkSupport(tp, rw, customRw, vgUid, vgAmount);
	}

	public override void showAd( string placement, SfAd.AdType tp, SfAd.Rewards rw, SfAd.CustomRewards customRw, string vgUid, int vgAmount )
	{
		if (SfFuseboxxConfig._customPrompt)
		{
			base.showAd(placement, tp, rw, customRw, vgUid, vgAmount);
			return;
		}

		// Virtual currency unless the placement pays a virtual good, as the reward is paid.
		bool vc = customRw == SfAd.CustomRewards.Disabled;
		SfFuseboxxPrompt prompt = new GameObject("SfFuseboxxPrompt").AddComponent<SfFuseboxxPrompt>();
		prompt.title = fill(vc ? SfFuseboxxConfig._confirmVCTitle : SfFuseboxxConfig._confirmVGTitle, vc ? SfFuseboxxConfig._vcReward : vgAmount, vgUid);
		prompt.description = fill(vc ? SfFuseboxxConfig._confirmVCDescription : SfFuseboxxConfig._confirmVGDescription, vc ? SfFuseboxxConfig._vcReward : vgAmount, vgUid);
		prompt.yes = SfFuseboxxConfig._confirmYes;
		prompt.no = SfFuseboxxConfig._confirmNo;
		prompt.answered = watch =>
		{
			if (watch)
				base.showAd(placement, tp, rw, customRw, vgUid, vgAmount);
			else
				fireShowDone(placement);
		};
	}

	private static string fill( string text, int amount, string vgName )
	{
		return text.Replace("##vc-name##", Sparrow.GetInstance().vcName).Replace("##amount##", amount.ToString()).Replace("##vg-name##", vgName);
	}
}
