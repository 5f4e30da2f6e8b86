/*
 * Pulses a widget while presented by running two endless ping-pong tweens, one scaling
 * scaleTransform to 1.25 and one tinting colorWidget to pulseColor; the animated present starts
 * them and the non-animated paths remove them.
 */
namespace RalveZa {
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// Presentable with a fade from one color to another and back
	/// </summary>
	[RequireComponent(typeof(UIWidget))]
	public class PulsePresentableView : BasePresentableView {
    public Transform scaleTransform;
    public UIWidget colorWidget;
    public Color pulseColor = Color.yellow;

    public float animationDuration = 0.3f;

    private GoTween scalingTween;
    private GoTween coloringTween;


    /// <summary>
    /// Each leg lasts animationDuration, e.g. 0.3 s growing to 1.25 and 0.3 s shrinking back, and
    /// an iteration count of -1 makes the loop endless in GoKit.
    /// </summary>
    private void ConfigTweens() {
      GoTweenConfig scaleConfig = new GoTweenConfig();
      scaleConfig.loopType = GoLoopType.PingPong;
      scaleConfig.vector3Prop("localScale", new Vector3(1.25f, 1.25f, 1.25f));
      scaleConfig.setIterations(-1);
      scalingTween = new GoTween(scaleTransform, animationDuration,  scaleConfig );
      Go.addTween(scalingTween);

      GoTweenConfig colorConfig = new GoTweenConfig();
      colorConfig.colorProp("color", pulseColor);
      colorConfig.setIterations(-1);
      colorConfig.loopType = GoLoopType.PingPong;
      coloringTween = new GoTween(colorWidget, animationDuration, colorConfig );
      Go.addTween(coloringTween);
    }
    

    protected override IEnumerator PresentAnimated() {
			ConfigTweens();
			yield break;
		}

		/// <summary>
		/// A non-animated present removes any running pulse rather than starting one, so the widget
		/// stays still.
		/// </summary>
		protected override void PresentWithoutAnimation() {
      if(scalingTween!=null) {
        Go.removeTween(scalingTween);
      }
      if(coloringTween != null) {
        Go.removeTween(coloringTween);
      }
    }

		/// <summary>
		/// Completes each tween and waits for it to finish, scale first then color, so the hide
		/// ends only once both have stopped.
		/// </summary>
		protected override IEnumerator HideAnimated() {
      if(scalingTween != null) {
        scalingTween.complete();
        IEnumerator waitRoutine = scalingTween.waitForCompletion();
        while(waitRoutine.MoveNext()) {
          yield return null;
        }
      }
      if(coloringTween != null) {
        coloringTween.complete();
        IEnumerator waitRoutine = coloringTween.waitForCompletion();
        while(waitRoutine.MoveNext()) {
          yield return null;
        }
      }
    }

		protected override void HideWithoutAnimation() {
      if(scalingTween != null) {
        Go.removeTween(scalingTween);
      }
      if(coloringTween != null) {
        Go.removeTween(coloringTween);
      }
    }
	}

}
