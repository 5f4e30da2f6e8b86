/*
 * Enumerates match action kinds with explicit values from 0 to 17, with ERROR as 0.
 */
namespace RalveZa
{
	public enum MatchActionIdentifier
	{
		ERROR = 0,
		ATTACK = 1,
		CANCEL = 2,
		CONFIRM = 3,
		SELECT = 4,
		CREATE = 5,
		LOAD = 6,
		MOVE = 7,
		UNLOAD = 8,
		WAIT = 9,
		AFFECT = 10,
		FUNDS_GENERATE = 11,
		AURA = 12,
		EMOTE = 13,
		HQ_LASER = 14,
		SP_TELEPORT = 15,
		SP_ATTACK_BUFF = 16,
		SP_BOMB = 17
	}
}
