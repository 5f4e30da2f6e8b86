/*
 * Wraps a state string in AppLoadState for a signal. Its extra no-argument Dispatch sends null, so
 * listeners must accept a null state.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class AppLoadState
    {
        public string state;
        public AppLoadState(string state)
        {
            this.state = state;
        }
    }
    public class SendAppLoadStateAnalyticsSignal : Signal<AppLoadState>
    {
        /// <summary>
        /// Sends no state, as Dispatch(null).
        /// </summary>
        public void Dispatch()
        {
            Dispatch(null);
        }
    }
}
