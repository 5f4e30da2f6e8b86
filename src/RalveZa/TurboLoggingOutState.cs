/*
 * Has an injected user model but no behaviour beyond the base entry logic; it does no logout work
 * of its own.
 */
using UnityEngine;

namespace RalveZa
{
    public class TurboLoggingOutState : State<TurboAuthBlackboard>
    {
        #region Dependencies

        [Inject]
        public IUserModel userModel { get; set; }

        #endregion

        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
        }
    }
}
