/*
 * Shows and hides with no transition: each of the four present and hide paths only clears
 * neverDisable and finishes at once.
 */
namespace RalveZa {
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// Presentable with no transition
	/// </summary>
	[RequireComponent(typeof(UIWidget))]
	public class OnOffPresentableView : BasePresentableView {

    protected override IEnumerator PresentAnimated() {
      neverDisable = false;
      // The animated path is a coroutine that ends on its first step.
      yield break;
    }

    protected override void PresentWithoutAnimation() {
      neverDisable = false;
    }

    protected override IEnumerator HideAnimated() {
      neverDisable = false;
      yield break;
    }

		protected override void HideWithoutAnimation() {
			neverDisable = false;
		}
	}

}
