/*
 * Allows or blocks unit dragging by writing the flag directly onto the shared
 * UnitActionSystemController. The setting stays in place until something else writes that flag
 * again.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitDragging", "Set Unit Dragging", "Unit", "Enabled/disables unit dragging.",
        "    Set Unit dragging allow state to ({0})")]
public class SetUnitDraggingStateTriggerAction : TriggerAction
{
    [TriggerParam(0, "Enabled")]
    private bool enableDragging
    {
        get { return GetParamValue<bool>(0); }
    }

	[Inject]
    public UnitActionSystemController unitActionSystemController { get; set; }

    public override IEnumerator Execute()
    {
        unitActionSystemController.dragIsAllowed = enableDragging;

        yield break;
    }
}

}
