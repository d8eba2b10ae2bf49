namespace RenviRel.AI.Profiles
{
	/// <summary>
	/// Temperament of an AI driver; Normal keeps the racing AI's settings as they are.
	/// </summary>
	public enum AggressivenessLevel
	{
		Normal,
		Mild,
		Aggressive
	}
}
