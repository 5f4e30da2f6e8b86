/*
 * Registers a GameObject predicate on the input service that singles out one UI element by its
 * trigger id. Execute registers InputFilter, the service calls it for objects, and OnDestroy hands
 * the same method back to ClearCurrentFilter to remove it.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute UI Trigger action.
    /// </summary>
    [TriggerAction("SetInputFilterTriggerAction", "Set Input Filter", "UI", "Set the current filter.", "    Set input filter to ({0}).")]
    public class SetInputFilterTriggerAction : TriggerAction
    {
        [Inject]
        public IInputService inputService { get; set; }

        [TriggerParam(0, "UI ID")]
        private string uiId {
            get { return GetParamValue<string>(0); }
        }
        
		public override IEnumerator Execute()
        {
            inputService.SetInputFilter(InputFilter);
                        
            yield break;
        }

        /// <summary>
        /// Returns false only for an object whose TriggerIDComponent id equals parameter 0. Objects
        /// without the component, or with any other id, return true. uiId is read on every call,
        /// not captured when Execute runs.
        /// </summary>
        private bool InputFilter(GameObject go)
        {
            TriggerIDComponent triggerID = go.GetComponent<TriggerIDComponent>();
            if (triggerID == null)
            {
                return true;
            }

            if (triggerID.id == uiId)
            {
                return false;
            }

            return true;
        }

        private void OnDestroy()
        {
            inputService.ClearCurrentFilter(InputFilter);            
        }
    }
}
