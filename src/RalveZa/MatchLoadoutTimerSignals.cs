/*
 * Declares two parameterless signals for when the match loadout timer times out and when it is
 * stopped.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class MatchLoadoutTimerTimedoutSignal : Signal {}
	public class MatchLoadoutTimerStoppedSignal : Signal {}
}
