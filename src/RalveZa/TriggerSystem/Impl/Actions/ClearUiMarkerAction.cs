/*
 * Finds a UI marker widget by the ID in parameter 0 and destroys every child under it, while the
 * marker object itself stays. If a presentable view sits among the children, it is first asked to
 * hide, and the action polls each frame until that view reports Hidden. An unknown ID logs an
 * error and ends the action without changes.
 */
using System.Collections;
using RalveZa.Utils;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("ClearUIMarker", "Clear UI marker", "UI", "Clears a UI marker",
        "    Clear UI marker ({0}).")]
    public class ClearUiMarkerAction : TriggerAction
    {
        [Inject] public ITriggerIDService triggerIdService { get; set; }
        
        [TriggerParam(0, "Marker")]
        string markerId
        {
            get { return GetParamValue<string>(0); }
        }

        /// <summary>
        /// This is instance state overwritten on every run; it holds the widget found for the
        /// current ID.
        /// </summary>
        private GameObject marker;

        public override IEnumerator Execute()
        {
            marker = triggerIdService.GetWidgetByID(markerId);
            if (marker == null)
            {
                Logger.Error($"Could not find marker with ID '{markerId}'");
                yield break;
            }

            var presentable = marker.GetComponentInChildren<BasePresentableView>();
            if (presentable != null)
            {
                presentable.HideView(true, null, false);
                
                // Destroying the children before the view reaches Hidden would remove it in the
                // middle of its hide transition.
                while (presentable.state != PresentState.Hidden)
                {
                    yield return null;
                }
                
                marker.transform.DestroyAllChildren();
            }
            else
            {
                marker.transform.DestroyAllChildren();
            }
        }
    }
}
