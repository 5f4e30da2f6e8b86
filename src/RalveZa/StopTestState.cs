/*
 * A state that only logs when it is entered and left; on exit it also logs the injection binder
 * that was injected under the state machine's binder name.
 */
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa
{
    public class StopTestState : State
    {   
        [Inject(StateMachineInjection.INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        public override void OnEnter(StateTransitionData data)
        {
			Debug.Log("Stop Enter");
        }

        public override void OnExit(StateTransitionData data)
        {
			Debug.Log("Stop Exit");
			Debug.Log("injectionBinder: " + injectionBinder);
        }
    }
}
