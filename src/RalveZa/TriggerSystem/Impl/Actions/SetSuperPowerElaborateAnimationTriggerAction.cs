/*
 * Turns elaborate super power animations on or off by passing bool parameter 0 to the super powers
 * service.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute Set Super Power Elaborate Animation trigger action.
    /// </summary>
    [TriggerAction("SetSuperPowerElaborateAnimation", "Show elaborate animations for supers", "UI", "Show elaborate animations for supers.", "    Set the elaborate animation mode to ({0}).")]
    public class SetSuperPowerElaborateAnimationTriggerAction : TriggerAction
    {
        [Inject]
        public ISuperPowersService superPowersService { get; set; }

        [TriggerParam(0, "on/off?")]
        private bool newState
        {
            get { return GetParamValue<bool>(0); }
        }

        public override IEnumerator Execute()
        {
            // This is a direct call rather than a signal, so the service has the new setting
            // before the action finishes.
            superPowersService.SetElaborateAnimationsActive(newState);
            yield break;
        }
    }
}
