/*
 * Relays clicks on the equip button as an EquipUnitButtonClickedSignal carrying the view's skin
 * id, after applying the view's disable and hide flags.
 */
using UnityEngine;

namespace RalveZa
{
    public class EquipUnitButtonMediator : ListenerMediator
    {
	    [Inject] public EquipUnitButtonView view {get;set;}
        [Inject] public EquipUnitButtonClickedSignal equipUnitButtonClickedSignal { get; set; }

	    protected override void RegisterListeners()
	    {
            base.RegisterListeners();

            RegisterListener(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            // Only the view's enabled flag is checked here, not the button's own enabled state, so
            // a disabled button can still dispatch if it receives a click.
            if (!view.enabled)
                return;

            if (view.disableOnClick)
            {
                view.button.SetButtonEnabled(false);
            }
            if (view.hideOnClick)
            {
                view.button.presentableView.HideView();
            }

            // Sent even after the button has been disabled or hidden above; unitSkinId is null if
            // Init was never called.
            equipUnitButtonClickedSignal.Dispatch(view.unitSkinId);
        }
    }
}
