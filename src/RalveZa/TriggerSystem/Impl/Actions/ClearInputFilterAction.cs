/*
 * Asks the input service to drop whatever input filter is currently active and completes in the
 * same frame.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ClearInputFilterAction", "Clear Input Filter", "UI", "Clears the current filter.",
        "    Clear out current input filter.")]
    
    public class ClearInputFilterAction: TriggerAction
    {
        [Inject]
        public IInputService inputService { get; set; }

        public override IEnumerator Execute()
        {
            inputService.ClearCurrentFilter();
            yield break;
        }
    }
}
