/*
 * Turns taps on an upgrade button into an upgrade in one of three ways chosen by the view: a
 * two-tap confirm where the first tap previews and the second commits, a confirmation window
 * opened for the entity, or an immediate commit. Previews and their cancellation go out as
 * PreviewUnitUpgradeButtonClickedSignal with true or false, and commits go out as
 * UpgradeUnitButtonClickedSignal with the view's EntityUpgrade.
 */
using UnityEngine;

namespace RalveZa
{
    public class UpgradeUnitButtonMediator : ListenerMediator
    {
	    [Inject] public UpgradeUnitButtonView view {get;set;}
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public UpgradeUnitButtonClickedSignal unitUpgradeButtonClickedSignal { get; set; }
        [Inject] public PreviewUnitUpgradeButtonClickedSignal previewUnitUpgradeButtonClickedSignal { get; set; }

	    protected override void RegisterListeners()
	    {
            base.RegisterListeners();

            RegisterListener(view.button.onClickedSignal, OnButtonClicked);
            RegisterListener(view.cancelInputDetectable.inputClickSignal, OnCancelClicked);
            RegisterListener(view.upgradeWindow.cancelInputDetectable.inputClickSignal, OnCancelUpgradeWindow);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            if (!view.enabled)
                return;

            // actLikeConfirmButton wins when usesConfirmationWindow is also set. For example, the
            // first tap calls ConfirmAction, which shows the cancel area and sends a preview with
            // true; the second tap clears that state and commits.
            if (view.actLikeConfirmButton)
            {
                if (view.inConfirmState)
                {
                    view.SetConfirmState(false);
                    OnActionConfirmed();
                }
                else
                {
                    ConfirmAction();
                }
            }
            else if (view.usesConfirmationWindow)
            {
                // A tap while the window is already open does nothing, and this path never commits
                // from here.
                if (!view.upgradeWindow.gameObject.activeSelf)
                {
                    view.upgradeWindow.gameObject.SetActive(true);
                    view.upgradeWindow.SetEntity(view.entityUpgrade);
                }
            }
            else
            {
                OnActionConfirmed();
            }
        }

        private void OnConfirmOK()
        {
            OnActionConfirmed();
        }

        private void OnActionConfirmed()
        {
            if (view.disableOnClick)
            {
                view.button.SetButtonEnabled(false);
            }
            if (view.hideOnClick)
            {
                // Passes true to HideView, unlike the other unit button mediators, which call it
                // without arguments.
                view.button.presentableView.HideView(true);
            }

            unitUpgradeButtonClickedSignal.Dispatch(view.entityUpgrade);
        }

        private void OnCancelClicked(InputDetectable input)
        {
            // Tapping the cancel area leaves confirm state and withdraws the preview by sending
            // false.
            view.SetConfirmState(false);
            previewUnitUpgradeButtonClickedSignal.Dispatch(view.entityUpgrade, false);
        }

        private void OnCancelUpgradeWindow(InputDetectable input)
        {
            view.upgradeWindow.genericDialogPresentable.HideView();
        }

        private void ConfirmAction(bool confirm = true)
        {
            view.SetConfirmState(confirm);
            previewUnitUpgradeButtonClickedSignal.Dispatch(view.entityUpgrade, confirm);
        }
    }
}
