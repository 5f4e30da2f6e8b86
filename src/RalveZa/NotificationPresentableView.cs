/*
 * Slides the widget in on present, then counts time only while presented and hides itself with
 * animation after activeDuration seconds; hide slides it out to the opposite side at x = 35.
 */
namespace RalveZa {
  using UnityEngine;

  /// <summary>
  /// Presentable with a slide animation, before timing out by itself 
  /// </summary>
  [RequireComponent(typeof(UIWidget))]
  public class NotificationPresentableView : TweenPresentableView {
    private float timeElapsed = 0;
    public float activeDuration = 5f;

    protected override void Update() {
      base.Update();
      if(state != PresentState.Presented) {
        return;
      }

      timeElapsed += Time.deltaTime;
      // With the default 5 s the view hides once more than five seconds have passed in the
      // Presented state.
      if(timeElapsed > activeDuration) {
        HideView(true, null, false);
        timeElapsed = 0;
      }
    }

    protected override GoTween GetPresentTween() {
      timeElapsed = 0;
      // Target x is minus the widget's width minus 35, e.g. a 300-wide widget ends at x = -335,
      // with y at 0.
      GoTween tween = widget.transform.localPositionTo(animationDuration, new Vector3(-widget.localSize.x - 35f, 0));
      tween.easeType = GoEaseType.ExpoIn;
      return tween;
    }

    protected override void PresentWithoutAnimation() {
      timeElapsed = 0;
      widget.transform.localPosition = new Vector3(-widget.localSize.x - 35f, 0);
    }


    protected override GoTween GetHideTween() {
      GoTween tween = widget.transform.localPositionTo(animationDuration, new Vector3(35f, 0));
      tween.easeType = GoEaseType.ExpoOut;
      return tween;
    }

    protected override void HideWithoutAnimation() {
      widget.transform.localPosition = new Vector3(35f, 0);
    }
  }

}
