/*
 * Copies one boolean trigger parameter into the match camera's follow-unit setting, then waits a
 * single frame before the action ends.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerActionAttribute("FollowUnitMovementCameraTriggerAction", "Follow unit movement", "Unit",
        "Camera follows unit movement.",
        "    Follow unit movement ({0}).")]
    public class FollowUnitMovementCameraTriggerAction : TriggerAction
    {
		[Inject] public IMatchCameraService matchCameraService { get; set; }

        /// <summary>
        /// Parameter 0 is read through GetParamValue when Execute runs, so the camera gets whatever
        /// value the trigger holds at that moment.
        /// </summary>
        private bool followUnit {
            [TriggerParam(0, "Follow unit with camera")] 
            get { return GetParamValue<bool>(0); }
        }
        
        public override IEnumerator Execute()
        {
            // The camera setting stays in place after this action ends, until another action
            // changes it.
            matchCameraService.followUnitMovements = followUnit;

            // Yielding null finishes the action one frame later, not in the same frame as a yield
            // break would.
            yield return null;
        }
    }
}
