namespace RalveZa
{
	/// <summary>
	/// Why a match ended. The serializer writes the value as an int, so members keep their order.
	/// COUNT stands for no known reason.
	/// </summary>
	public enum GameOverReason
	{
		OPPONENT_BASE_DESTROYED,
		LOCAL_PLAYER_BASE_DESTROYED,
		OUT_OF_TIME_DRAW,
		SYNC,
		PLAYER_QUIT,
		Surrender,
		HostileTakeover,
		AllUnitsDestroyed,
		SCORE_BASED_SKIRMISH,
		LOCAL_PLAYER_AHEAD_ON_SKIRMISH_BASES,
		OPPONENT_AHEAD_ON_SKIRMISH_BASES,
		COUNT
	}
}
