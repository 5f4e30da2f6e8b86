/*
 * Swaps the localization key on a LocalizedLabel found through the trigger ID service: the marker
 * ID picks a registered widget, its LocalizedLabel gets the key parameter, and each failed step is
 * logged with the ID before the action stops.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ChangeLocalizedLabelKey", "Change LocalizedLabel Localization Key", "UI", "Changes a LocalizedLabel's Localization Key", 
        "    Change Localized Label ({0}) to Key ({1}).")]
    public class ChangeLocalizedLabelKeyAction : TriggerAction
    {
        [Inject] public ITriggerIDService triggerIdService { get; set; }
        
        [TriggerParam(0, "Marker")]
        string markerId
        {
            get { return GetParamValue<string>(0); }
        }
        
        [TriggerParam(1, "Key")]
        string localizationKey
        {
            get { return GetParamValue<string>(1); }
        }
        
        /// <summary>
        /// A missing widget or missing LocalizedLabel is logged and ends the action without
        /// changing anything.
        /// </summary>
        public override IEnumerator Execute()
        {
            GameObject marker = triggerIdService.GetWidgetByID(markerId);
            // Unity's overloaded == makes a destroyed GameObject compare equal to null, so a
            // widget destroyed after registration is caught by this same check.
            if (marker == null)
            {
                Logger.Error($"Could not find marker with ID '{markerId}'");
                yield break;
            }
            
            // Only the widget's own object is searched, not its children.
            var localizedLabel = marker.GetComponent<LocalizedLabel>();
            if (localizedLabel == null)
            {
                Logger.Error($"Unable to get LocalizedLabel component on widget with ID '{markerId}'");
                yield break;                
            }
            
            // The key is passed as given; nothing checks that it is non-empty before SetLabel.
            localizedLabel.SetLabel(localizationKey);
        }
    }
}
