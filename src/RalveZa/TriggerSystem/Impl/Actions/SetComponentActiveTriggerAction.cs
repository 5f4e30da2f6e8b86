/*
 * Enables or disables every component of one exact type on a game object found by trigger ID or by
 * tag, optionally across its children. The lookup tries the trigger ID service first and falls
 * back to Unity's tag search; if both fail, a warning is logged and nothing changes.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System;
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using Logger = RalveZa.Logger;

[TriggerAction("SetComponentActiveTriggerAction", "Set Component Active", "Event", "Set Component Active on a specific game object.", "    Sets Component active ({2}) on a game object element with tag ({1}). If includeChildren ({3}) is specified all components of the type in the hierarchy will be affected.")]
public class SetComponentActiveTriggerAction : TriggerAction {
    [TriggerParam(0, "Unity component type, for example RalveZa.MessagePortalDetectionView or UIScrollView")]
    private Type         componentType       { get { return GetParamValue<Type>(0); } }
    [TriggerParam(1, "Object tag")]
    private string       objectTag           { get { return GetParamValue<string>(1); } }
    [TriggerParam(2, "Active/Enabled")]
    private bool         isActive            { get { return GetParamValue<bool>(2); } }
    [TriggerParam(3, "Include children")]
    private bool         includeChildren     { get { return GetParamValue<bool>(3); } }

    [Inject] public ITriggerIDService uiTriggerIDService { get; set; }
    
    public override IEnumerator Execute() {
        GameObject go = uiTriggerIDService.GetWidgetByID(objectTag);
        if (go == null) {
            go = GameObject.FindGameObjectWithTag(objectTag);
        }
        if (go == null) {
            Logger.Warn("SetComponentActiveTriggerAction couldn't find game object with tag: " + objectTag);
            yield break;
        }
            
        // With includeChildren, the search covers the object itself and its descendants;
        // GetComponentsInChildren called without arguments skips inactive children.
        Component[] components = includeChildren ? go.GetComponentsInChildren<Component>() : go.GetComponents<Component>();
        for (int i=0; i<components.Length; i++) {
            // The match is on the exact runtime type, so subclasses of componentType are not
            // affected; null entries are skipped.
            if (components[i] != null && components[i].GetType()==componentType) {
                // Only Colliders and MonoBehaviours are toggled, through enabled; a matching
                // component of any other kind is left unchanged.
                if (components[i] is Collider) {
                    ((Collider)components[i]).enabled = isActive;
                } else if (components[i] is MonoBehaviour) {
                    ((MonoBehaviour)components[i]).enabled = isActive;
                }
            }
        }
        yield break;
    }
}
}
