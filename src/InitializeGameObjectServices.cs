/*
 * Initializes the four game object services, for units, buildings, loot and terrain, in that fixed
 * order, each with a plain Init call.
 */
using strange.extensions.command.impl;
using RalveZa;

public class InitializeGameObjectServices : Command
{
    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    [Inject]
    public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }

    [Inject]
    public IGameObjectService<LootModel> lootGameObjectService { get; set; }

    [Inject]
    public IGameObjectService<TerrainModel> terrainGameObjectService { get; set; }

    public override void Execute()
    {
        unitGameObjectService.Init();
        buildingGameObjectService.Init();
        lootGameObjectService.Init();
        terrainGameObjectService.Init();
    }
}
