/*
 * Declares StrangeIoC signals for the leaderboard. The reset signal passes a list of strings, and
 * the other four carry no payload.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class LeaderboardResetSignal : Signal<List<string>> { }
	
	public class LeaderboardResetButtonSignal : Signal { }
	
	public class LeaderboardDebugResetSignal : Signal { }
	
	public class LeaderboardCalendarResetSignal : Signal { }
	
	public class LeaderboardRefreshCalendarSignal : Signal { }
}
