/*
 * Handles recruit button clicks: after the enabled check it applies the disable and hide flags,
 * then dispatches the skin id and price choice unless the view has the signal turned off.
 */
using UnityEngine;

namespace RalveZa
{
    public class RecruitUnitButtonMediator : ListenerMediator
    {
	    [Inject] public RecruitUnitButtonView view {get;set;}
        [Inject] public RecruitUnitButtonClickedSignal recruitUnitButtonClickedSignal { get; set; }
        
	    protected override void RegisterListeners()
	    {
            base.RegisterListeners();

            RegisterListener(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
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

            // The disable and hide steps above still run when sendRecruitSignal is false, so the
            // button reacts visually without any recruit being dispatched.
            if (!view.sendRecruitSignal)
                return;
            recruitUnitButtonClickedSignal.Dispatch(view.unitSkinId, view.usesSecondPrice);
        }
    }
}
