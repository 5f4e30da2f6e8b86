/*
 * Before the blur hides, animated or not, dispatches the garage visibility signal with true when
 * the inherited garageWasVisible flag is set, then defers to the base behavior.
 */
using UnityEngine;

namespace RalveZa
{
	public class MessagesBlurPresentableView : BlurPresentableView
	{
		[Inject]
		public GarageToggleSceneVisibilitySignal toggleGarageSceneVisibilitySignal {get;set;}

		protected override GoTween GetHideTween()
		{
			if(garageWasVisible)
			{
				toggleGarageSceneVisibilitySignal.Dispatch(true);
			}

			return base.GetHideTween();
		}

		protected override void HideWithoutAnimation()
		{
			if(garageWasVisible)
			{
				toggleGarageSceneVisibilitySignal.Dispatch(true);
			}

			base.HideWithoutAnimation();
		}
	}
}
