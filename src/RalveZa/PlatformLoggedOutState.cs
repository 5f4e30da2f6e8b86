/*
 * Clears loginAttempted on entry, so a later connection success can move to logged-in again.
 */
using UnityEngine;

namespace RalveZa
{
    public class PlatformLoggedOutState : State<PlatformAuthBlackboard>
    {
        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
            data.loginAttempted = false;
        }
    }
}
