/*
 * Strange signal that passes a MatchLoadAnalyticsState value to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class SendMatchLoadAnalyticsSignal : Signal<MatchLoadAnalyticsState>
    {
    }
}
