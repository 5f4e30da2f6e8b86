/*
 * Creates two move-cost storages, one for the attacker and one for the defender, each set up from
 * the player command service and the match grid. The same pair, plus the grid, goes to both the
 * range generator and the pathfinder, so these two services read the same cost storages.
 */
using strange.extensions.command.impl;

namespace RalveZa {
    public class InitMatchServicesCommand : Command {
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public ISwfUnitRangeGenerator rangeGenerator { get; set; }
        [Inject] public ISwfPathfinder pathFinder { get; set; }
        [Inject] public MatchStateInitParams initParams { get; set; }

        public override void Execute() {
            var movementCostProvider_attacker = new MoveCostStorage();
            movementCostProvider_attacker.Init(playerCommandService, initParams.match.map.grid);
            var movementCostProvider_defender = new MoveCostStorage();
            movementCostProvider_defender.Init(playerCommandService, initParams.match.map.grid);

            //init services
            rangeGenerator.Init(movementCostProvider_attacker, movementCostProvider_defender, initParams.match.map.grid);
            pathFinder.Init(movementCostProvider_attacker, movementCostProvider_defender, initParams.match.map.grid);
        }
    }
}
