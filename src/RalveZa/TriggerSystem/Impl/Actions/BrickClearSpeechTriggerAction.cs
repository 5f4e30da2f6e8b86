/*
 * Turns one boolean trigger parameter into a single dispatch of BrickClearSpeechSignal, which
 * picks how Brick's speech is cleared, and ends without waiting on any listener.
 */
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("BrickClearSpeechTriggerAction", "Clear Brick's speech", "UI", "Clear Brick's speech",
        "    Clear Brick's speech. Use hard reset ({0})")]
    public class BrickClearSpeechTriggerAction : TriggerAction
    {
        [Inject]
        public BrickClearSpeechSignal brickClearSpeechSignal {get;set;}
        
        [TriggerParam(0, "Hard Clear")]
        bool hardClear
        {
            get { return GetParamValue<bool>(0); }
        }
        
        /// <summary>
        /// The hard-clear flag picks HardReset over Normal; the action finishes in the same frame
        /// it dispatches.
        /// </summary>
        public override IEnumerator Execute()
        {
            // A true flag sends BrickClearSpeechType.Hard and a false one sends RevertToPrevious,
            // so the two flag states map onto exactly these two enum values.
            brickClearSpeechSignal.Dispatch(hardClear ? BrickClearSpeechType.Hard : BrickClearSpeechType.RevertToPrevious);
            
            yield break;
        }
    }
}
