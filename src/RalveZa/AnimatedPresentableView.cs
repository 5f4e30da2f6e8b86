/*
 * Shows and hides a view by setting the Animator's "is_visible" bool; the animated variants then
 * wait animationDuration seconds, so their coroutines end only after that time, while the instant
 * variants set the bool and return.
 */
namespace RalveZa {
  using System.Collections;
  using UnityEngine;

  /// <summary>
  /// Presentable driven by an Animator: the "is_visible" bool plays its present and hide states,
  /// which last animationDuration seconds.
  /// </summary>
  [RequireComponent(typeof(Animator))]
  public class AnimatedPresentableView : BasePresentableView {
    private const string VISIBLE_PARAMETER = "is_visible";

    public float animationDuration = 0.25f;

    private Animator _animator;
    /// <summary>
    /// Looked up on first use and cached; RequireComponent keeps an Animator on the same object.
    /// </summary>
    public Animator animator {
      get {
        if(_animator == null) {
          _animator = GetComponent<Animator>();
        }
        return _animator;
      }
    }

    protected override IEnumerator PresentAnimated() {
      animator.SetBool(VISIBLE_PARAMETER, true);
      yield return new WaitForSeconds(animationDuration);
    }

    protected override void PresentWithoutAnimation() {
      animator.SetBool(VISIBLE_PARAMETER, true);
    }

    protected override IEnumerator HideAnimated() {
      animator.SetBool(VISIBLE_PARAMETER, false);
      yield return new WaitForSeconds(animationDuration);
    }

    protected override void HideWithoutAnimation() {
      animator.SetBool(VISIBLE_PARAMETER, false);
    }
  }
}
