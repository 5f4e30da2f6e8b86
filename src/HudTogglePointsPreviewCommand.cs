/*
 * Sends one visibility flag to three signals, so the unit points preview, the HUD objective
 * description and grid tile visibility all change together with the same value.
 */
using strange.extensions.command.impl;
using RalveZa;

public class HudTogglePointsPreviewCommand : Command
{
    [Inject]
    public bool paramVisible { get; set; }
    [Inject]
    public ToggleUnitPointsPreviewSignal toggleUnitPointsPreviewSignal { get; set; }
    [Inject]
    public HudToggleObjectiveDescriptionSignal toggleHudObjectiveDescriptionSignal { get; set; }
    [Inject]
    public SetGridTileVisibilitySignal setGridTileVisibilitySignal { get; set; }

    public override void Execute()
    {
        toggleUnitPointsPreviewSignal.Dispatch(paramVisible);
        toggleHudObjectiveDescriptionSignal.Dispatch(paramVisible);
        setGridTileVisibilitySignal.Dispatch(paramVisible);
    }
}
