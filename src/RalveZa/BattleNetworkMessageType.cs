/*
 * Message kinds for battle traffic, each with a fixed numeric code.
 */
namespace RalveZa
{
public enum BattleNetworkMessageType
{
    /// <summary>
    /// Codes group by hex range: 0x0000 for selection and emotes, 0x1000 for turn flow, 0x2000 for
    /// setup and resync, 0x4000 for debug, 0x8000 for acknowledgement and time.
    /// </summary>
    TileSelected					= 0x0000,
    TileUnSelected					= 0x0001,
    Emote           				= 0x0002,

    PlayerCommand               	= 0x1000,
    GameOverState               	= 0x1001,
    TurnTimerUpdate             	= 0x1002,
    Surrender                   	= 0x1003,
    InGameOverState             	= 0x1004,

    ResyncData                  	= 0x2000,
    ResyncDataRequest           	= 0x2001,
	PlayerSettings					= 0x2002,
	PlayerLoadout					= 0x2003,
	MatchSetupDone					= 0x2004,
	PlayerDisconnected				= 0x2005,
	MatchDataInfo					= 0x2006,
	ClientReady						= 0x2007,

    DebugPlayerCommand          	= 0x4000,
    DebugMessage                	= 0x4001,
    DebugSanityCheckUnit        	= 0x4002,
    DebugBattleSettings         	= 0x4003,
    DebugDisableTurnTimer       	= 0x4004,
    DebugEnableTurnTimer        	= 0x4005,
    DebugEnableUnlimitedFunds   	= 0x4006,

	/// <summary>
	/// The command-history debug codes jump to 0x4010, leaving 0x4007 to 0x400F unassigned.
	/// </summary>
	DebugCommandHistoryStepback		= 0x4010,
	DebugCommandHistoryRestartMatch	= 0x4011,
	DebugCommandHistoryRestartTurn	= 0x4012,

	/// <summary>
	/// Listed after the debug codes, but its value 0x2008 follows ClientReady in the setup range.
	/// </summary>
	PlayerSessionToken				= 0x2008,

	NetworkAck						= 0x8000,
	Time							= 0x8001,
	ReqTime							= 0x8002,

}
}
