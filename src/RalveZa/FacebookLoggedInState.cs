using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Facebook has completed the login process so wait until
    /// Turbo has finished its login process to advance to the next
    /// state in the auth process.
    /// </summary>
    public class FacebookLoggedInState : State<FacebookAuthBlackboard>
    {
        /// <summary>
        /// Nothing happens on entry; an outside owner decides what follows.
        /// </summary>
        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
        }
    }
}
