using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Turns a click on the customize button into a CustomizeUnitSignal carrying the view's unit as an EntityUpgrade.
    /// </summary>
    public class CustomizeUnitButtonMediator : ListenerMediator
    {
	    [Inject] public CustomizeUnitButtonView view {get;set;}
        [Inject] public CustomizeUnitSignal customizeUnitSignal { get; set; }

	    protected override void RegisterListeners()
	    {
            base.RegisterListeners();

            RegisterListener(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            // Only this mediator also checks the button's own enabled state, so a disabled button
            // sends nothing.
            if (!view.enabled || !view.button.isEnabled) return;

            if (view.disableOnClick)
            {
                view.button.SetButtonEnabled(false);
            }
            if (view.hideOnClick)
            {
                view.button.presentableView.HideView();
            }

            customizeUnitSignal.Dispatch(new EntityUpgrade(view.unit));
        }
    }
}
