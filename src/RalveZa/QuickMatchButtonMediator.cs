/*
 * On a quick-match click, ignores the click while the button's feature lock is Locked or
 * ReadyToUnlock, and otherwise dispatches LoadQuickMatchSignal with the view's queue name. Without
 * a feature lock component the match always loads.
 */
using UnityEngine;

namespace RalveZa
{
	public class QuickMatchButtonMediator : ListenerMediator
	{

		[Inject]
		public QuickMatchButtonView view { get; set; }
		
		[Inject]
		public LoadQuickMatchSignal loadQuickMatchSignal { get; set; }

		
		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(view.button.onClickedSignal, OnQuickMatchButtonClicked);
		}

		private void OnQuickMatchButtonClicked(BasicButtonView input)
		{
			if (view.featureLock != null)
			{
				if (view.featureLock.lockState == FeatureLockState.ReadyToUnlock ||
				    view.featureLock.lockState == FeatureLockState.Locked)
				{
					return;
				}
			}

			LoadMatch();
		}

		private void LoadMatch()
		{
			loadQuickMatchSignal.Dispatch(view.mmQueue);
		}
	}
}
