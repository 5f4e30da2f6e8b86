// Stand-ins for the Tapdaq SDK's ad event, ad type and video reward.
namespace Tapdaq
{
    public enum TDAdType
    {
        TD_AD_TYPE_INTERSTITIAL,
        TD_AD_TYPE_VIDEO,
        TD_AD_TYPE_REWARD_VIDEO
    }

    public class TDAdEvent
    {
        public string adType;
        public string tag;

        public TDAdEvent(string adType, string tag)
        {
            this.adType = adType;
            this.tag = tag;
        }
    }

    public class TDVideoReward
    {
    }
}
