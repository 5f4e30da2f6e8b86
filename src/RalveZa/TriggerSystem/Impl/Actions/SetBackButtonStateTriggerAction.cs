/*
 * Shows or hides the back button, and enables or disables it, by editing one bit in each of the
 * info bar's two flag sets while leaving the other bits as the navigation service reports them.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetBackButtonState", "Set Back button state", "UI", "Sets the state of the back button", "    Set the visible property ({0}) and enable property ({1}) of the back button.")]
public class SetBackButtonStateTriggerAction : TriggerAction {
    [TriggerParam(0, "Visible")]    private bool   newVisibleState   { get { return GetParamValue<bool>(0); } }
    [TriggerParam(1, "Enabled")]    private bool   newEnableState    { get { return GetParamValue<bool>(1); } }

    [Inject] public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }
    [Inject] public SetInfoBarButtonEnabledStatesSignal setInfoBarButtonEnabledStatesSignal { get; set; }
    [Inject] public INavigationService navigationService { get; set; }
    
    public override IEnumerator Execute() {
        // Starting from the current flags keeps the state of the other info bar elements; only
        // ActionOrBack is set with OR or cleared with AND NOT.
        InfoBarVisibilityFlags visibilityFlags = navigationService.infoBarVisibilityFlags;
        if (newVisibleState) {
            setInfoBarVisibilitySignal.Dispatch(visibilityFlags | InfoBarVisibilityFlags.ActionOrBack);
        } else {
            setInfoBarVisibilitySignal.Dispatch(visibilityFlags & ~(InfoBarVisibilityFlags.ActionOrBack));
        }

        // The enabled state is handled the same way on the button flags, independently of
        // visibility, so the button can be visible yet disabled.
        InfoBarButtonFlags enabledFlags = navigationService.infoBarButtonsActiveFlags;
        if (newEnableState) {
            setInfoBarButtonEnabledStatesSignal.Dispatch(enabledFlags | InfoBarButtonFlags.ActionOrBackButton);
        } else {
            setInfoBarButtonEnabledStatesSignal.Dispatch(enabledFlags & ~(InfoBarButtonFlags.ActionOrBackButton));
        }
        yield break;
    }
}
}
