/*
 * Pushes the confirm dialog view and, once the push completes, hands the view the injected dialog
 * data.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class ShowConfirmDialogCommand : Command
	{
        ConfirmDialogData dataCached = null;

		[Inject]
		public ConfirmDialogData dialogData { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }
        
        public override void Execute()
        {
            // Copied to a field before the push, and the completion callback reads this copy.
            dataCached = dialogData;
            navigationService.PushView<ConfirmDialogView>(ViewId.CONFIRM_DIALOG)
                .Then((ConfirmDialogView cardReveal) =>
                {
                    cardReveal.associatedData = dataCached;
                });
		}
	}
}
