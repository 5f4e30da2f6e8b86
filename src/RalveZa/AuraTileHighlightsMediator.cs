/*
 * Mediator for the aura tile highlight view that receives aura, player, unit object, grid,
 * visibility signal and movement cost dependencies by injection; its listener registration adds
 * nothing beyond the base class's own.
 */
namespace RalveZa
{
  public class AuraTileHighlightsMediator : ListenerMediator
  {
    [Inject]
    public AuraTileHighlightsView view { get; set; }

    [Inject]
    public IAuraService auraService { get; set; }

    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    [Inject]
    public IMatchGridService gridService { get; set; }

    [Inject]
    public SetAuraTilesVisibleSignal setAuraTilesVisibleSignal { get; set; }

    [Inject]
    public IMovementCostDataProvider movementCostData { get; set; }

    protected override void RegisterListeners()
    {
      base.RegisterListeners();
    }
  }
}
