/*
 * Declares enums for network status, progress UI state, request importance, request priority and
 * native dialog results.
 */
using UnityEngine;

namespace RalveZa
{
public enum NetworkStatus
{
    Detecting,
    Online,
    Slow,
    Offline,
    ServerDown,
    Retrying,
    BattleProcessDown,
    None
}

public enum NetworkProgressUIState
{
    Hidden,
    Initiated,
    Processing,
    TimedOut,
    Failed,
    ServerDown,
    Disconnected,
    BattleProcessDown
}

/// <summary>
/// Despite its name, this enum uses sequential values from 0 to 6 rather than separate bits.
/// </summary>
public enum NetworkImportanceFlag
{
    None = 0,    
    Normal = 1, 
    Critical = 2,
    CriticalWithProgressBar = 3,
	Ping = 4,
	SyncMatch = 5,
    DebugSyncMatch = 6
}

/// <summary>
/// Values are spaced from 1 up to 1000, so SYNC_MATCH is numerically the highest priority and
/// BACKGROUND the lowest.
/// </summary>
public enum NetworkRequestPriority
{
	BACKGROUND = 1,
	PING = 2,
	NOTIFICATION = 3,
	DEFAULT = 5,
    HIGH = 10,
    IMMEDIATE = 100,
	SYNC_MATCH = 1000
}

public enum NativeDialogResult
{
    OK,
    CANCEL
}
}
