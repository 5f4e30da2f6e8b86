/*
 * Holds a single emote id string, set once through the constructor.
 */
namespace RalveZa
{
    public class PlayerEmoteNetworkDataVO
    {
        public string emoteId;
        
        public PlayerEmoteNetworkDataVO(string emoteId)
        {
            this.emoteId = emoteId;
        }
    }
}
