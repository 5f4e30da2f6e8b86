/*
 * Shows or hides the buy button with optional animation, acting only through `powerView`'s
 * presentable; `itemView` is left untouched.
 */
using strange.extensions.mediation.impl;
namespace RalveZa {
    public class GachaOpenView : View {
        public GachaItemRevealView itemView;
        public GachaItemRevealView powerView;

        public void SetBuyButtonsActive(bool active, bool animated = true) {
            if(active) {
                powerView.buyButtonPresentable.PresentView(animated);
            } else {
                powerView.buyButtonPresentable.HideView(animated);
            }
        }
    }
}
