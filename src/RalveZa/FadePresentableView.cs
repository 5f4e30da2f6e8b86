/*
 * Fades the required UIWidget by tweening its alpha to 1 on present with CubicIn easing and to 0
 * on hide with ExpoOut, while the non-animated paths set those same end values at once.
 */
namespace RalveZa {
  using UnityEngine;

  /// <summary>
  /// Presentable with a simple alpha Fade animation
  /// </summary>
  [RequireComponent(typeof(UIWidget))]
  public class FadePresentableView : TweenPresentableView {

    protected override GoTween GetPresentTween() {
      // Reset to 0 so every present runs the full fade.
      widget.alpha = 0;
      return new GoTween(widget, animationDuration, new GoTweenConfig().floatProp("alpha", 1), null) { easeType = GoEaseType.CubicIn };
    }

    protected override GoTween GetHideTween() {
      return new GoTween(widget, animationDuration, new GoTweenConfig().floatProp("alpha", 0), null) { easeType = GoEaseType.ExpoOut };
    }

    protected override void PresentWithoutAnimation() {
      widget.alpha = 1;
    }

    protected override void HideWithoutAnimation() {
      widget.alpha = 0;
    }
  }

}
