/*
 * Shows a custom Brick speech bubble built from the title, message, continue flag and duration
 * parameters. A positive duration makes the action wait that long before the trigger sequence
 * continues. With a duration of 0 it returns immediately and leaves the bubble up.
 */
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("BrickSetSpeechTriggerAction", "Make Brick say something", "UI", "Make Brick say something", 
        "    Make Brick say ({1}), with title ({0}) for ({2}) seconds")]
    public class BrickSetSpeechTriggerAction : TriggerAction
    {
        [Inject]
        public BrickSetSpeechSignal brickSetSpeechSignal {get;set;}
        
        [TriggerParam(0, "Title Message")]
        string titleMessage
        {
            get { return GetParamValue<string>(0); }
        }
        
        [TriggerParam(1, "Speech Message (empty allowed)")]
        string speechMessage
        {
            get { return GetParamValue<string>(1); }
        }
        
        // Use 0 for infinite duration
        [TriggerParam(2, "Duration (0 for infinite)")]
        float duration
        {
            get { return GetParamValue<float>(2); }
        }
        [TriggerParam(3, "Show Continue Msg")]
        bool showContinue
        {
            get { return GetParamValue<bool>(3); }
        }

        public override IEnumerator Execute()
        {
            // The constructor takes the title before the speech text, while the trigger parameters
            // number the title 0 and the speech 1.
            brickSetSpeechSignal.Dispatch(new BrickSpeechParams(BrickSpeechMessageType.Custom, titleMessage, 
                speechMessage, showContinue,duration));
            
            // Zero or negative durations skip the wait. For example, 2.5 yields one WaitForSeconds
            // of 2.5 seconds of Unity's scaled game time, then the action ends.
            if (duration > 0)
            {
                yield return new WaitForSeconds(duration);
            }
        }
    }
}
