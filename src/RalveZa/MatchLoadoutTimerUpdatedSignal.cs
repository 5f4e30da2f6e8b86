/*
 * Carries the loadout timer's remaining clock difference divided by 1000, sent each frame.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class MatchLoadoutTimerUpdatedSignal : Signal<float>
    {
    }
}
