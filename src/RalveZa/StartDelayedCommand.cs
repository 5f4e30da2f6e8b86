/*
 * Dispatches StartSignal five seconds after executing, using a coroutine, and stays retained until
 * then. The signal is fetched from the injection binder when the delay ends, not injected up
 * front.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;

namespace RalveZa
{
    public class StartDelayedCommand : Command
    {
        const float SECONDS_DELAYED = 5.0f;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; } 

        public override void Execute()
        {
            CoroutineUtil.StartCoroutine(DelayStart());
            // Keeps the command alive until the signal is actually dispatched
            Retain();
        }

        private IEnumerator DelayStart()
        {
            yield return new WaitForSeconds(SECONDS_DELAYED);

            StartSignal start = injectionBinder.GetInstance<StartSignal>();
            start.Dispatch();

            // Release when done...
            Release();
        }
    }
}
