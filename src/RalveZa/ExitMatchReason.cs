/*
 * Reasons for leaving a match, covering errors, back buttons, Ftue steps, deletion, cancelled
 * matchmaking and rematch.
 */
namespace RalveZa
{
public enum ExitMatchReason
{
		CompleteFtue,
		MatchCreationError,
		MatchUpdateError,
		MatchBackButton,
		UnloadMatchTrigger,
		FtueFlow,
		PVEBackButton,
		CurrentMatchDeleted,
		CancelMatchMaker,
		RematchPvP,
		PracticeBackButton,
}
}
