/*
 * Base for presentables animated by one GoKit tween: subclasses supply the present and hide
 * tweens, these routines add the tween and wait on it, and Update flags the transition complete
 * once the tween passes animTransitionCompletePercentage of its duration.
 */
namespace RalveZa {
  using System.Collections;
  using UnityEngine;

  /// <summary>
  /// Abstract manner to create animations based on custom tweens
  /// Detect completion automatically, as well as completion and cancellation of present or hide
  /// </summary>
  public abstract class TweenPresentableView : BasePresentableView {

    public float animationDuration = 0.08f;
    private GoTween currentTween;

    protected abstract GoTween GetPresentTween();
    protected abstract GoTween GetHideTween();

    protected virtual Vector3 StartingPosition() {
      return this.transform.localPosition;
    }

    protected override IEnumerator PresentAnimated() {
      // Reset from StartingPosition, which by default keeps the current local position.
      transform.localPosition = StartingPosition();
      currentTween = GetPresentTween();
      Go.addTween(currentTween);
      IEnumerator waitRoutine = currentTween.waitForCompletion();
      while(waitRoutine.MoveNext()) {
        yield return null;
      }
    }


    protected override IEnumerator HideAnimated() {
      currentTween = GetHideTween();
      Go.addTween(currentTween);
      IEnumerator waitRoutine = currentTween.waitForCompletion();
      while(waitRoutine.MoveNext()) {
        yield return null;
      }
    }

    /// <summary>
    /// Removing the tween stops it from driving the widget after its routine is stopped.
    /// </summary>
    protected override void OnCurrentRoutineStopped(bool animWasForceCompleted) {
      if(currentTween != null) {
        Go.removeTween(currentTween);
      }
    }

    protected override void Update() {
      base.Update();
      if(currentTween==null) {
        return;
      }
      // For example, a 0.08 s tween with a threshold of 0.9 is marked complete after 0.072 s,
      // before the tween itself ends.
      if((currentTween.totalElapsedTime / currentTween.totalDuration) > animTransitionCompletePercentage) {
        if(state == PresentState.Presenting) {
          transitionState = TransitionState.TransitionInCompleted;
        }else if(state==PresentState.Hiding) {
          transitionState = TransitionState.TransitionOutCompleted;
        }
      }
    }
  }

}
