/*
 * Shows or hides the points preview on every unit of the local player's opponent and on the
 * associated unit of every opponent building.
 */
using strange.extensions.command.impl;
using RalveZa;

public class ToggleUnitPointsPreviewCommand : Command
{
    [Inject]
    public bool paramVisible { get; set; }
    [Inject]
    public IMatchPlayers matchPlayers { get; set; }
    [Inject]
    public IUnitIndicatorsService unitIndicatorsService { get; set; }
    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    public override void Execute()
    {
        PlayerStateModel opponent = matchPlayers.GetOpponent(matchPlayers.localPlayer);
        // With no opponent, a warning is logged and nothing is toggled.
        if (opponent == null)
        {
            Logger.Warn("Cannot show unit points preview: no enemy found");
            return;
        }

        foreach (var unit in opponent.units)
        {
            unitIndicatorsService.TogglePointsPreview(unit, paramVisible);
        }

        foreach (var building in opponent.buildings)
        {
            // Buildings get their preview through their associated unit model.
            var unitBuilding = building.associatedUnitBuilding;
            unitIndicatorsService.TogglePointsPreview(unitBuilding, paramVisible);
        }
    }
}
