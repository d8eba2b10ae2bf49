namespace RenviRel.Gameplay.GameModes.Derby.Endless
{
	/// <summary>
	/// What the player achieved in one endless wave; the score multipliers read it. A struct, so
	/// the game mode's field is usable before the first wave replaces it.
	/// </summary>
	[System.Serializable]
	public struct EndlessWaveResult
	{
		public int Score;
		public float ElapsedTime;
		public float HighestSmashDamage;
		public int WaveReached;
		public float HealthLeftNormalized;
	}
}
