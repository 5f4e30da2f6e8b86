/*
 * Lists reasons for a resync request: Unknown is -1, the rest count up from 0, and DebugForced is
 * 64.
 */
namespace RalveZa
{
	public enum ReSyncRequestTypeEnum
	{
			Unknown = -1,
			OnForceResyncSignal,
			NoCurrentPlayer,
			OutOfTurn,
			WrongCommandNr,
			FailedToExecuteCommand,
			Pause,
			FakePause,
			VisualSoftLock,
			LoadInToExistingMatch,
			DebugForced = 64
	}
}
