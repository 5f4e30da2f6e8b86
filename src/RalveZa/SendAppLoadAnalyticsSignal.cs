/*
 * Pairs an app-load analytics state with optional record data and sends the pair through a signal.
 * The one-argument constructor leaves recordData null, so listeners must handle a missing
 * dictionary.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class AppLoadAnalyticsParam
    {
        public AppLoadAnalyticsState state;
        public Dictionary<string, object> recordData;

        public AppLoadAnalyticsParam(AppLoadAnalyticsState state)
        {
            this.state = state;
            recordData = null;
        }

        public AppLoadAnalyticsParam(AppLoadAnalyticsState state, Dictionary<string, object> recordData)
        {
            this.state = state;
            this.recordData = recordData;
        }
    }
    public class SendAppLoadAnalyticsSignal : Signal<AppLoadAnalyticsParam>
    {
    }
}
