/*
 * When the create-battle button is clicked, dispatches CreateMatchSignal with the mission,
 * opponent and AI flag stored on the view, then disables and unhighlights the button if it is
 * assigned.
 */
using UnityEngine;

namespace RalveZa
{
	public class CreateBattleButtonMediator : ListenerMediator
	{

		[Inject]
		public CreateBattleButtonView view { get; set; }

		[Inject]
		public CreateMatchSignal createMatchSignal { get; set; }


		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(view.buttonInput.inputClickSignal, OnCreateBattleButtonClicked);
		}

		private void OnCreateBattleButtonClicked(InputDetectable input)
		{
			createMatchSignal.Dispatch(new CreateMatchSignalParam(view.mission, view.opponent, view.isOpponentAi));

            if (view.buttonView != null)
            {
                view.buttonView.SetButtonEnabled(false);
                view.buttonView.SetHighlightActive(false);
            }
		}
	}
	
}
