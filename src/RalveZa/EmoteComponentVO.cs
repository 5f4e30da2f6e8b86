/*
 * Holds emote action data: emote type, text, product, sound and animation ids, and a popup
 * duration. CreateComponentModel passes all of it into an EmoteComponentModel.
 */
namespace RalveZa
{
    public class EmoteComponentVO : ActionComponentVO
    {
        public string emote_type;
        public string text;
        public string product_id;
        public string sound_id;
        public string anim_id;
        public float popup_duration;

        public EmoteComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new EmoteComponentModel(this);
        }
    }
}
