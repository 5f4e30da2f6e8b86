/*
 * Logs an error naming the action as obsolete and finishes immediately. No CEO selection is shown
 * and nothing is deployed.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;



namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerActionAttribute("DisplayCeoSelectionIfApplicable", "Deploy selected CEO on HQ",
        "Unit", "Displays CEO selection and deploys on HQ.",
        "    Display CEO selection and deploy selected CEO on HQ.")]
    public class DisplayCeoSelectionIfApplicableTriggerAction : TriggerAction
    {
       
        public override IEnumerator Execute()
        {
			Logger.Error("Obsolete action: DisplayCeoSelectionIfApplicable");
			yield break;
            
        }
        
    }
}
