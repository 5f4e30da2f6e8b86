/*
 * Carries MatchTimer's remaining time divided by 1000, each frame before timeout.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class MatchTimerUpdated : Signal<float>
    {
    }
}
