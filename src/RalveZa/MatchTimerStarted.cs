/*
 * Dispatched once by MatchTimer with the remaining time, when positive.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{

    public class MatchTimerStarted : Signal<float>
    {
    }
}
