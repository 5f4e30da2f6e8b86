/*
 * Shows Brick, tells it through a signal to move to the marker named by parameter 0, and, if
 * parameter 2 is set, hides it again once the move is over. In the animated case the coroutine
 * yields once per frame until the move's completion callback sets a captured local flag, so the
 * trigger sequence waits for Brick to arrive. The instant path passes no callback and does not
 * wait.
 */
using System;
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("BrickMoveToMarkerTriggerAction", "Move brick to marker", "UI", "Move brick to marker",
        "    Move brick to marker: {0}")]
    public class BrickMoveToMarkerTriggerAction : TriggerAction
    {
        [Inject]
        public BrickMoveToMarkerSignal brickMoveToMarkerSignal {get;set;}
        
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal {get;set;}
        
        [TriggerParam(0, "Marker ID")]
        private string markerId
        {
            get { return GetParamValue<string>(0); }
        }
        
        [TriggerParam(1, "Don't animate")]
        private bool dontAnimate
        {
            get { return GetParamValue<bool>(1); }
        }
        
        [TriggerParam(2, "Hide After Move Complete")]
        private bool hideAfter
        {
            get { return GetParamValue<bool>(2); }
        }

        public override IEnumerator Execute()
        {
            // Brick is made visible before any move, so it appears even if it was hidden
            // beforehand.
            brickSetVisibilitySignal.Dispatch(true);
            
            if (dontAnimate)
            {
                brickMoveToMarkerSignal.Dispatch(new BrickMoveToMarkerParams(markerId, false, null, String.Empty));
            }
            else
            {
                bool complete = false;
                // Inside this branch `!dontAnimate` is always true, so the move is requested with
                // animation and with a callback that flips the captured `complete` flag.
                brickMoveToMarkerSignal.Dispatch(new BrickMoveToMarkerParams(markerId, !dontAnimate, () =>
                {
                    complete = true;
                }, String.Empty));
                // Whatever handles the signal must invoke the callback; until it does, this loop
                // yields every frame and the action does not finish.
                while (!complete)
                {
                    yield return null;
                }
            }

            // Because this comes after the wait, hiding only happens once the animated move has
            // reported completion.
            if (hideAfter)
            {
                brickSetVisibilitySignal.Dispatch(false);
            }
        }
    }
}
