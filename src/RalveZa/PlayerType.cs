/*
 * Enumerates ways of referring to a player, such as local, winner or next player.
 */
namespace RalveZa
{
	public enum PlayerType
	{
		Local,
		Remote,
		Creator,
		Challenger,
		Winner,
		Loser,
		Current,
		NextPlayer,
		UserPlayer,
		NonUserPlayer
	}
}
