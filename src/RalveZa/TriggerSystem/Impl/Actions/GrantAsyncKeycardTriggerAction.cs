using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using strange.extensions.promise.impl;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    ///     POST /- /inventory/grant API
    /// Params
    /// keycard:id          - id of the keycard
    /// tutorial:id         - id of the tutorial
    /// keycard:async       - don't wait for keycard to be consumed with providing continue signal back
    /// keycard:local_only  - create fake/local only keycard so user can pass through the dormant state
    /// </summary>
    [TriggerActionAttribute("GrantAsyncTutorialKeycard", "Grant ftue keycard",
                            "Inventory",
                            "Grant a tutorial keycard to the user.",
                            "        [KEYCARD] Grant ftue keycard tag ({0}), Asynchronous = ({1}), Local keycard = ({2})")]
    public class GrantAsyncKeycardTriggerAction : TriggerAction
    {
        [Inject] public IInventoryService inventoryService { get; set; }
        
        /// <summary>
        /// FTUE event tag ID
        /// </summary>
        private string tutorialId {
            [TriggerParam(0, "FTUE event tag ID")] 
            get { return GetParamValue<string>(0); }
        }
        
        /// <summary>
        /// (OPTIONAL) Is Asynchronous and we will not wait for response and proceed to the next trigger
        /// </summary>
        private bool isAsync {
            [TriggerParam(1, "(Optional) Is Asynchronous and we will not wait for response and proceed to the next trigger")] 
            get { return GetParamValue<bool>(1); }
        }
        
        /// <summary>
        /// (OPTIONAL) Create local keycard and update local inventory with it
        /// </summary>
        private bool createLocalKeycard {
            [TriggerParam(2, "(Optional) Create local keycard and update local inventory with it")] 
            get { return GetParamValue<bool>(2); }
        }
        
        /// <summary>
        /// Waits until the keycard promise is no longer pending; with the async flag the inventory
        /// service is meant to resolve it without waiting for the keycard to be consumed.
        /// </summary>
        public override IEnumerator Execute()
        {
            Promise<bool> promise = inventoryService.AddKeycard(tutorialId, isAsync, createLocalKeycard);
            // A promise that is never resolved leaves this action waiting forever, and a rejection
            // ends the wait just as success does.
            while(promise.State == BasePromise.PromiseState.Pending)
            {
                yield return null;
            }
        }
    }
}
