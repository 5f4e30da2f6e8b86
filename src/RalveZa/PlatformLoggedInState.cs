/*
 * End state after a successful platform login; entry runs only the base logic.
 */
using UnityEngine;

namespace RalveZa
{
    public class PlatformLoggedInState : State<PlatformAuthBlackboard>
    {
        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
        }
    }
}
