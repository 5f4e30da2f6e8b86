/*
 * Turns the highlight on or off for a widget found by trigger ID. Every MonoBehaviour on the
 * widget's own game object that implements IHighlightable gets the call, not only the first one.
 * An error is logged when the ID is unknown or when no component implements the interface.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetWidgetHighlighted", "Set ui widget highlighted state", "UI", "Set ui widget highlighted state (requires IHighlightable component on the gamobject of the TriggerIdComponent)",
    "    Set ui widget {0} to highlighted state {1}")]
public class SetWidgetHighlightedTriggerAction : TriggerAction
{
    [TriggerParam(0, "Marker ID")]
    private string markerId
    {
        get { return GetParamValue<string>(0); }
    }


    [TriggerParam(1, "Highlighted")]
    private bool highlightActive
    {
        get { return GetParamValue<bool>(1); }
    }

    [Inject]
    public ITriggerIDService triggerIdService { get; set; }

    public override IEnumerator Execute()
    {
        GameObject widget = triggerIdService.GetWidgetByID(markerId);
        if (widget == null)
        {
            Logger.Error("Could not find trigger marker with id: " + markerId);
            yield break;
        }

        bool setHighlight = false;
        // GetComponents reads only this game object, so highlightable components on child objects
        // are not reached.
        MonoBehaviour[] components = widget.GetComponents<MonoBehaviour>();
        for (int i = 0; i < components.Length; i++)
        {
			IHighlightable highlightable = components [i] as IHighlightable;
			if ( highlightable != null )
			{
                highlightable.SetHighlightActive(highlightActive);
                // Records that at least one component took the call, which the error check below
                // relies on.
                setHighlight = true;
            }
        }

        if (!setHighlight)
        {
            Logger.Error("Couldn't highlight element because '" + markerId + "' doesn't have a component of type IHighlightable");
        }
        
    }
}

}
