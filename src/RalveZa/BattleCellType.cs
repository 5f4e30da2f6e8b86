/*
 * Kinds of battle cell: empty, random, friends, default, matchmaking or AI.
 */
namespace RalveZa
{
public enum BattleCellType
{
		BattleCellEmpty,
		BattleCellRandom,
		BattleCellFriends,
		BattleCellDefault,
		BattleCellMatchmaking,
		BattleCellAI
}
}
