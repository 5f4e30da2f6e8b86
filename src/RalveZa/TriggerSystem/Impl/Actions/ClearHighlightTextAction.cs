/*
 * Clears all tile text by dispatching the arrow-on-tile signal with null for both arguments, and
 * completes in the same frame.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ClearHighlightText", "Clears all tile text", "Tile", "Clears all tile text", "    Clears all tile text.")]
    public class ClearHighlightTextAction : TriggerAction
    {
        [Inject] public ShowArrowOnTileSignal showArrowOnTileSignal {get;set;}

        public override IEnumerator Execute()
        {
            showArrowOnTileSignal.Dispatch(null, null);
            yield break;
        }
    }
}
