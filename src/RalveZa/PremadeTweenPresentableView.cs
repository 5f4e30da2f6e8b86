/*
 * Presents and hides by playing a list of UITweeners forward or in reverse, waiting on the one
 * with the longest duration to judge when all have finished; Play can also be awaited through a
 * Promise via PlayAsync.
 */
namespace RalveZa {
  using System.Collections;
  using UnityEngine;
  using strange.extensions.promise.impl;

  /// <summary>
  /// Presentable with a set of tweens which will run
  /// </summary>
  [RequireComponent(typeof(UIWidget))]
  public class PremadeTweenPresentableView : BasePresentableView {
    public UITweener[] tweens;
    
    public strange.extensions.signal.impl.Signal tweenCompleted;

    protected override void OnEnable() {
			// Disabled on enable so none runs until a present, hide or Play sets it going.
			foreach(var tween in tweens) {
        tween.enabled=false;
      }
      base.OnEnable();
    }

    public IEnumerator Play(Promise p = null) {
      float longestDuration = 0;
			UITweener longestTweener = null;
			foreach(var tween in tweens) {
				tween.tweenFactor=0;
				tween.PlayForward();
				// Strict comparison keeps the first tween among equal durations; with an empty
				// list or all-zero durations none is picked and nothing is waited on.
				if(tween.duration>longestDuration) { //keep track of the tween to signal completion
					longestDuration = tween.duration;
					longestTweener = tween;
				}
			}

      if(longestTweener!=null) {
        // Stops at full progress or when the tweener's component is disabled.
        while(longestTweener.tweenFactor!=1 && longestTweener.enabled) {
          yield return null; //this should stop when tween completes
        }
      }
      if(p!=null)
        p.Dispatch();
    }

    public Promise PlayAsync() {
      Promise p = new Promise();
      StartCoroutine(Play(p));
      return p;
    }
    protected override IEnumerator PresentAnimated() {
      yield return StartCoroutine(Play());
    }
    protected override void PresentWithoutAnimation() {
			foreach(var tween in tweens) {
				tween.tweenFactor=1;
			}
		}

    protected override IEnumerator HideAnimated() {
      float longestDuration = 0;
      UITweener longestTweener = null;
			foreach(var tween in tweens) {
				tween.tweenFactor=1;
				tween.PlayReverse();
				if(tween.duration>longestDuration) { //keep track of the tween to signal completion
					longestDuration = tween.duration;
					longestTweener = tween;
				}
			}

      if(longestTweener!=null) {
        // Waits until the factor is near 0 rather than exactly 0.
        while(longestTweener.tweenFactor > 0.01f) {
          yield return null; //this should stop when tween completes
        }
      }
    }

    protected override void HideWithoutAnimation() {
			foreach(var tween in tweens) {
				tween.tweenFactor=0;
			}
		}
  }

}
