/*
 * Pairs an emote type with its data string; both fields are set by the constructor.
 */
namespace RalveZa
{
    public class EmoteMessageVO
    {
        public EmoteType emoteType;
        public string emoteData;
    

        public EmoteMessageVO(EmoteType emoteType, string emoteData)
        {
            this.emoteType = emoteType;
            this.emoteData = emoteData;
        }
    }
}
