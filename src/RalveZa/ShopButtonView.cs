/*
 * Inspector settings for the shop button, which its mediator reads on click: whether to fade, the
 * shop start position, and the fade and pause durations in seconds.
 */
namespace RalveZa
{
    public class ShopButtonView : strange.extensions.mediation.impl.View
	{
        public bool fadeToBlack;
		public UINavigationInfo navigationInfo;
		public BasicButtonView button;
		public ShopStartPosition startPos;
        public float fadeDuration = 0.2f;
        public float pauseDuration = 0.2f;

		protected override void Awake() {
			base.Awake();
		}
    }
}
