namespace Patches.Ads
{
	/// <summary>
	/// An ad placement of the ad back end, known by its id, with the cooldown between its shows.
	/// </summary>
	public class AdPlacement
	{
		public string Id { get; private set; }

		/// <summary>
		/// Seconds that must pass after a show, or after the cooldowns are started, before the
		/// placement shows again.
		/// </summary>
		internal float Cooldown { get; private set; }

		/// <summary>
		/// Real time of the last show; minus infinity until the first, so a placement is not
		/// cooling down at start.
		/// </summary>
		internal float LastShowTime = float.NegativeInfinity;

		internal AdPlacement(string id, float cooldown)
		{
			Id = id;
			Cooldown = cooldown;
		}
	}
}
