namespace RenviRel.AI.Agents.Base
{
	/// <summary>
	/// How a car turns toward a target behind it: not at all yet, forward at full lock, or by
	/// reversing.
	/// </summary>
	public enum ReverseTurnAction
	{
		None,
		WideTurn,
		Turn180
	}
}
