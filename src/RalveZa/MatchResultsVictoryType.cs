/*
 * Enumerates the ways a match result can be won.
 */
namespace RalveZa
{
    public enum MatchResultsVictoryType
	{
		Points,
		Hq,
		Surrender,
		Invasion,
		UnitDestroyed,
	}
}
