// Stand-in for the Tapdaq SDK's AdManager (ads). Ads are not rebuilt: no ad is ever available, so
// every load answers AdNotAvailable and nothing is ever shown.
namespace Tapdaq
{
    public static class AdManager
    {
        public static void Init()
        {
        }

        public static void LoadInterstitialWithTag(string tag)
        {
            TDCallbacks.NotAvailable(TDAdType.TD_AD_TYPE_INTERSTITIAL, tag);
        }

        public static void LoadVideoWithTag(string tag)
        {
            TDCallbacks.NotAvailable(TDAdType.TD_AD_TYPE_VIDEO, tag);
        }

        public static void LoadRewardedVideoWithTag(string tag)
        {
            TDCallbacks.NotAvailable(TDAdType.TD_AD_TYPE_REWARD_VIDEO, tag);
        }

        public static bool IsRewardedVideoReadyWithTag(string tag)
        {
            return false;
        }

        public static void ShowInterstitial(string tag)
        {
        }

        public static void ShowVideo(string tag)
        {
        }

        public static void ShowRewardVideo(string tag)
        {
        }

        public static void ShowRewardVideo(string tag, string url)
        {
        }
    }
}
