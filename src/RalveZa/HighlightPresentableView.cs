/*
 * Fades the widget in to show it. While it is presented, its alpha is driven every frame from
 * fadeInOutLoopCurve, and the curve restarts every fadeInOutDuration seconds so the widget pulses.
 * Hiding fades alpha back to 0.
 */
namespace RalveZa {
  using UnityEngine;

  /// <summary>
  /// Presentable with a fade to show it and start looping, and a fade to hide it 
  /// </summary>
  [RequireComponent(typeof(UIWidget))]
  public class HighlightPresentableView : TweenPresentableView {

    private float timeElapsed = 0;
    [Header("HighlightPresentable")]
    [Range(0,30)]
    public float fadeInOutDuration = 0.7f;
    public AnimationCurve fadeInOutLoopCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    protected override void Awake(){
      base.Awake();
      // Start hidden so the first present fades in from nothing.
      widget.alpha = 0;
    }

    protected override GoTween GetPresentTween() {
      timeElapsed = 0;
      return new GoTween(widget, animationDuration, new GoTweenConfig().floatProp("alpha", 1).setEaseType(GoEaseType.CubicIn));
    }

    protected override GoTween GetHideTween() {
      return new GoTween(widget, animationDuration, new GoTweenConfig().floatProp("alpha", 0).setEaseType(GoEaseType.ExpoOut));
    }

    protected override void PresentWithoutAnimation() {
      timeElapsed = 0;
      widget.alpha = 1;
    }

    protected override void HideWithoutAnimation() {
      widget.alpha = 0;
    }
    protected override void Update() {
      base.Update();
      if(state != PresentState.Presented) {
        return;
      }
      timeElapsed += Time.deltaTime;
      // Fraction of the current cycle, e.g. 0.35 s into a 0.7 s cycle gives 0.5, which is then
      // looked up on the curve.
      float lerp = Mathf.Clamp01(timeElapsed / fadeInOutDuration);
      float curveEval = this.fadeInOutLoopCurve.Evaluate(lerp);
      widget.alpha = curveEval;
      // Wrap back to the curve's start once a cycle is exceeded; the clamp above holds that last
      // frame at the curve's end value.
      if(timeElapsed > fadeInOutDuration) {
        timeElapsed = 0;
      }
    }
  }
}
