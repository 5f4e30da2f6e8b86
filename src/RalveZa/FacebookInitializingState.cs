/*
 * Initialises the Facebook SDK once and then moves to the logged-out state. If the SDK already
 * reports that it is initialised, the callback runs directly; otherwise FB.Init calls it later.
 */
using Facebook.Unity;
using UnityEngine;

namespace RalveZa
{
    public class FacebookInitializingState : State<FacebookAuthBlackboard>
    {
        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
            Logger.Log("Enter FacebookInitializingState", GameLoggerLevel.AUTHENTICATION);
            Init();
        }

        private void Init() {
            // If the blackboard is already marked initialized, entry does nothing and the machine
            // stays in this state.
            if (!data.initialized) {
                try {
                    if (FB.IsInitialized) {
                        OnInitialized();
                    } else {
                        FB.Init(OnInitialized);
                    }
                } catch (System.NotImplementedException e) {
                    Logger.Error(e.Message);
                }
            }
        }

        private void OnInitialized() {
            Logger.Log("Facebook Initialized", GameLoggerLevel.AUTHENTICATION);
            data.initialized = true;
            stateMachine.ChangeState<FacebookLoggedOutState>();
        }
    }
}
