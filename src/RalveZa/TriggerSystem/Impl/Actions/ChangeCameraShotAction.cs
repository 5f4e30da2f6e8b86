/*
 * Cuts the match camera to the shot chosen in parameter 0 and completes in the same frame.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ChangeCameraShot", "Change match camera shot", "Camera", "Changes ingame camera shot",
        "    Switch ingame camera shot to ({0})")]
    public class ChangeCameraShotAction : TriggerAction
    {
        [TriggerParam(0, "Shot")]
        private MatchCameraShotId shotId
        {
            get { return GetParamValue<MatchCameraShotId>(0); }
        }
        
        [Inject]
        public IMatchCameraService matchCameraService {get;set;}
        
        public override IEnumerator Execute()
        {
            matchCameraService.CutToShot(shotId);    
            
            // This turns the method into an iterator that finishes at once, so the trigger runner
            // never waits on this action.
            yield break;
        }
    }
}
