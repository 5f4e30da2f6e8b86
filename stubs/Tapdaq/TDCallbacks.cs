// Stand-in for the Tapdaq SDK's TDCallbacks: the ad events. Of them, only AdNotAvailable is ever
// raised, since no ad is available.
using System;

namespace Tapdaq
{
    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDAdEvent> AdNotAvailable;
        public static event Action<TDAdEvent> AdWillDisplay;
        public static event Action<TDAdEvent> AdClosed;
        public static event Action<TDVideoReward> RewardVideoValidated;

        internal static void NotAvailable(TDAdType adType, string tag)
        {
            if (AdNotAvailable != null)
            {
                AdNotAvailable(new TDAdEvent(adType.ToString(), tag));
            }
        }
    }
}
