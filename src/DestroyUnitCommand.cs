/*
 * Removes the game object shown for the injected unit by passing that unit model to the unit view
 * service.
 */
using strange.extensions.command.impl;
using RalveZa;

public class DestroyUnitCommand : Command
{
    [Inject]
    public UnitModel cmdPrmUnit { get; set; }
    [Inject]
    public IGameObjectService<UnitModel> unitViewService { get; set; }

    public override void Execute()
    {
        unitViewService.DestroyGameObject(cmdPrmUnit);
    }
}
