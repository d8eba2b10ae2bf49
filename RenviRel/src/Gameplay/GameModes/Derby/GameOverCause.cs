namespace RenviRel.Gameplay.GameModes.Derby {
    /// <summary>
    /// Cause of the game over. Will be None if the player won.
    /// </summary>
    public enum GameOverCause {
        /// <summary>
        /// Not a game over.
        /// </summary>
        None,

        /// <summary>
        /// Player's car has been wrecked.
        /// </summary>
        PlayerWrecked,

        /// <summary>
        /// Player's car rear wheels got wrecked. This prevents movement and will cause a loss.
        /// </summary>
        PlayerRearWheelsGone,
    }
}
