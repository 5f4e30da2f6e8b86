/*
 * Shows or hides the pause button by setting or clearing the ActionOrBack bit in the info bar
 * flags and dispatching the result. Every other flag stays as the navigation service reported it.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute SetPauseButtonVisibility trigger action.
    /// </summary>
    [TriggerAction("SetPauseButtonVisibilityState", "Set pause button visibility state.", "UI", "Sets the pause button's visibility state.", "    Set the pause button visibility state to ({0}).")]
    public class SetPauseButtonVisibilityTriggerAction : TriggerAction
    {
        [Inject]
        public INavigationService navigationService { get; set; }
        [Inject]
        public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

        [TriggerParam(0, "Visibility state")]
        private bool state
        {
            get { return GetParamValue<bool>(0); }
        }

        public override IEnumerator Execute()
        {
            // The flags are read from the navigation service but sent back only through the
            // signal, never assigned directly here.
            InfoBarVisibilityFlags newFlags = navigationService.infoBarVisibilityFlags;
            if (state)
            {
                newFlags |= InfoBarVisibilityFlags.ActionOrBack;
            }
            else
            {
                // AND NOT clears only this bit. For example, ActionOrBack plus one other flag
                // becomes just the other flag.
                newFlags &= ~InfoBarVisibilityFlags.ActionOrBack;
            }

            setInfoBarVisibilitySignal.Dispatch(newFlags);
            yield break;
        }
    }
}
