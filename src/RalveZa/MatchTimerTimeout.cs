/*
 * Parameterless signal MatchTimer dispatches in the frame its deadline passes.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class MatchTimerTimeout : Signal
    {
    }
}
