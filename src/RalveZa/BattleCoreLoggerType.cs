namespace RalveZa
{
	/// <summary>
	/// Channel of a battle core log line. Unknown is the default and is printed without a prefix.
	/// </summary>
	public enum BattleCoreLoggerType
	{
		Unknown,
		PlayerCommand,
		PlayerCommandExtension,
		MatchData,
		COMMAND,
		ASSERT
	}
}
