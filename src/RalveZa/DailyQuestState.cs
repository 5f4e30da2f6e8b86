/*
 * Lists each state a daily quest can hold, from empty to invisible.
 */
namespace RalveZa
{
public enum DailyQuestState {
	QuestStateEmpty,
	QuestStateNew,
	QuestStateStarted,
	QuestStateCompleted,
	QuestStateRedeemed,
	QuestStateOnTimer,
	QuestStateInvisible,
}
}
