/*
 * Forwards a trigger-name parameter to BrickMechPlayAnimTriggerSignal, whose listeners drive
 * Brick's mech animation; the action does no check on the name itself.
 */
using RalveZa;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;
using System.Collections;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("BrickMechPlayAnimTrigger", "Activate Animation Trigger on Brick Mech Animation Controller", "Ftue", "Plays a specified animation on Brick's Mech Animation Controller",
        "    Activate Trigger on Brick Mesh Animation Controller ({0})")]
    public class BrickMechPlayAnimTriggerAction : TriggerAction
    {
        /// <summary>
        /// Read from parameter slot 0 on each access, so the name dispatched is whatever the slot
        /// holds when Execute runs.
        /// </summary>
        [TriggerParam(0, "Trigger")]
        private string trigger
        {
            get { return GetParamValue<string>(0); }
        }
                
        [Inject] public BrickMechPlayAnimTriggerSignal brickModelPlayAnimTriggerSignal { get; set; }

        /// <summary>
        /// Fire-and-forget: the trigger name goes out as given and the action never waits for the
        /// animation.
        /// </summary>
        public override IEnumerator Execute()
        {
            brickModelPlayAnimTriggerSignal.Dispatch(trigger);
            yield break;
        }
    }
}
