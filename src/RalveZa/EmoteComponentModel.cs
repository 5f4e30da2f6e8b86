/*
 * Action component describing an emote. Its text, product, icon, sound, animation and popup
 * duration are copied once from the VO and can't be changed from outside afterwards.
 */
namespace RalveZa {
	public class EmoteComponentModel : ActionComponentModel {

		public EmoteComponentModel (EmoteComponentVO vo) : base(vo) {
			emoteType = vo.emote_type;
			text = vo.text;
			productId = vo.product_id;
			iconId = vo.icon_id;
			soundId = vo.sound_id;
			animId = vo.anim_id;
			popupDuration = vo.popup_duration;
		}

		public string emoteType { get; private set; }
		public string text { get; private set; }
		public string productId { get; private set; }
		public string iconId { get; private set; }
		public string soundId { get; private set; }
		public string animId { get; private set; }
		public float popupDuration { get; private set; }
	}
}
