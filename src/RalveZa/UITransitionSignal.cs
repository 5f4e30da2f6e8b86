/*
 * UITransitionSignal carries a UITransitionData. UITransitionCommand, which receives that data by
 * injection, waits for whichever of its two signals fires first, then runs the stored action once.
 */
using System;
using UnityEngine;

using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class UITransitionSignal : Signal<UITransitionData> { }

    public class UITransitionData
    {
        public Action transitionAction;
        public Signal onTransitionOutCompleted;
        public Signal onTransitionOutFullyCompleted;

        public UITransitionData( Action transitionAction, Signal onTransitionOutCompleted, Signal onTransitionOutFullyCompleted )
        {
            this.transitionAction = transitionAction;
            this.onTransitionOutCompleted = onTransitionOutCompleted;
            this.onTransitionOutFullyCompleted = onTransitionOutFullyCompleted;
        }
    }

    public class UITransitionCommand : Command
    {
        [Inject]
        public UITransitionData transitionData { get; set; }

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns so the listeners can fire
            // later; Release in OnTransitionSignal ends it.
            Retain();
            transitionData.onTransitionOutCompleted.AddListener( OnTransitionSignal );
            transitionData.onTransitionOutFullyCompleted.AddListener( OnTransitionSignal );
        }

        void OnTransitionSignal()
        {
            // Both listeners are removed before the action runs, so the first signal to fire runs
            // the action once and the other signal then does nothing.
            transitionData.onTransitionOutCompleted.RemoveListener( OnTransitionSignal );
            transitionData.onTransitionOutFullyCompleted.RemoveListener( OnTransitionSignal );
            transitionData.transitionAction();
            Release();
        }
    }
}
