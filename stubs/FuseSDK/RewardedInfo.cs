// Stands in for the Fuse Powered SDK's FuseMisc.RewardedInfo: what a completed rewarded video pays.
namespace FuseMisc
{
	public struct RewardedInfo
	{
		public string RewardItem;
		public int RewardAmount;
	}
}
