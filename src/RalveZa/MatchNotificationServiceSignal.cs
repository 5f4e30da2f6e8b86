using strange.extensions.signal.impl;
using System.Collections.Generic;


namespace RalveZa
{
    // Signals when we received match notification from notification service
    public class MatchNotificationServiceSignal : Signal<Dictionary<string, Dictionary<string, string>>>
    {
    }
}
