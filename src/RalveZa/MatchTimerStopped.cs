/*
 * Parameterless signal MatchTimer dispatches from StopTimer, including after timeout.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class MatchTimerStopped : Signal
    {
    }
}
