/*
 * Shows or hides the profile and currency parts of the info bar. Every other flag is kept as the
 * navigation service currently holds it, and the result is dispatched on the visibility signal.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUserProfileVisibility", "Set User Profile Visibility", "UI", "Set User Profile Visibility", "    Set User Profile Visibility: ({0})")]
public class SetUserProfileVisibilityTriggerAction : TriggerAction {
        
    [TriggerParam(0, "Visibility state")]
    private bool visibilityState {
        get { return GetParamValue<bool>(0); }
    }

    [Inject]
    public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

    [Inject]
    public INavigationService navigationService { get; set; }

    public override IEnumerator Execute() {
        // Starting from the current flags means only ProfileInfo and CurrencyInfo change. Any
        // other flag already set stays set whether visibility is true or false.
        InfoBarVisibilityFlags flags = navigationService.infoBarVisibilityFlags;
        if (visibilityState) {
            flags |= InfoBarVisibilityFlags.ProfileInfo;
            flags |= InfoBarVisibilityFlags.CurrencyInfo;
        } else {
            flags &= ~InfoBarVisibilityFlags.ProfileInfo;
            flags &= ~InfoBarVisibilityFlags.CurrencyInfo;
        }
        setInfoBarVisibilitySignal.Dispatch(flags);
        yield break;
    }
}

}
