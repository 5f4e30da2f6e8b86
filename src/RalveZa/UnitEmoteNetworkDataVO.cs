/*
 * Pairs an integer unit id with an emote id string, both set by the constructor.
 */
namespace RalveZa
{
    public class UnitEmoteNetworkDataVO
    {
        public int unitId;
        public string emoteId;

        public UnitEmoteNetworkDataVO(int unitId, string emoteId)
        {
            this.unitId = unitId;
            this.emoteId = emoteId;
        }
    }
}
