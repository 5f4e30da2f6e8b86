/*
 * Entered when a Turbo login request fails. For a normal login it clears the user fields and
 * dispatches an empty balance, deleting the stored session token first if the blackboard asks for
 * it. For a provider link or unlink it reports failure through the associate-complete signal and
 * leaves the user model untouched.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
    public class TurboLoggedOutState : State<TurboAuthBlackboard>
    {
        #region Dependencies

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        /**
         * Indicate that the link / unlink Auth Provider process is complete
         */
        [Inject]
        public AssociateLoginCompleteSignal associateLoginCompleteSignal { get; set; }

        #endregion

        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);

            if (!data.associateProvider && !data.unassociateProvider) {
                LogoutUser();
            } else {
                associateLoginCompleteSignal.Dispatch(false, data.responseVO);
            }
        }

        private void LogoutUser() {
            // The delete flag is reset after use, so a later pass through this state does not
            // delete a newly saved token.
            if (data.deleteSessionToken) {
                userModel.DeleteTurboSessionToken();
                data.deleteSessionToken = false;
            }

            data.associateProvider = false;
            userModel.id = null;
            userModel.username = null;
            userModel.photo_url = null;
            userModel.loggedIn = false;
            userModel.xp = 0;
            userModel.level = 0;
            userModel.pvpTier = 0;
            userModel.cred = 0;

            updateBalanceSignal.Dispatch(new List<ItemVO>(), false);
        }
    }
}
