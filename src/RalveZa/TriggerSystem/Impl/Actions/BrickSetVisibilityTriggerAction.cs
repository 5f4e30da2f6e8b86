/*
 * Sets Brick's visibility from one boolean trigger parameter by dispatching
 * BrickSetVisibilitySignal; listeners of that signal do the actual showing or hiding.
 */
using System.Collections;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("BrickSetVisibilityTriggerAction", "Hide/Show Brick character", "UI", "Hide/Show Brick character",
        "    Hide/Show Brick character: {0}")]
    public class BrickSetVisibilityTriggerAction : TriggerAction
    {
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal {get;set;}
        
        /// <summary>
        /// Read from slot 0 on each access; true asks for Brick shown, false for hidden.
        /// </summary>
        [TriggerParam(0, "Visible")]
        bool visible
        {
            get { return GetParamValue<bool>(0); }
        }

        /// <summary>
        /// Visibility is dispatched as given; the action finishes in the same frame.
        /// </summary>
        public override IEnumerator Execute()
        {
            brickSetVisibilitySignal.Dispatch(visible);
            yield break;
        }
    }
}
