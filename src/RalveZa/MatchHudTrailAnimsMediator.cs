
/*
 * Turns loot pickup and kill-reward signals into HUD trail animations that start at the map
 * position of the event. Each handler converts a tile position to a HUD-local position through the
 * match HUD service, then passes the amounts and players on to MatchHudTrailAnimsView.
 */
namespace RalveZa
{
    public class MatchHudTrailAnimsMediator : ListenerMediator
    {
        [Inject] public MatchHudTrailAnimsView view { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }
        [Inject] public LootCollectedSignal lootCollectedSignal { get; set; }

        [Inject] public IPlayerColorService playerColorService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public UnitKilledPointsAwardedSignal unitKilledPointsAwardedSignal { get; set; }

        [Inject] public IMatchHudService matchHudService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<LootCollectedSignalParams>(lootCollectedSignal, OnLootCollected);
            RegisterListener<PlayerStateModel, UnitModel, int, int>(unitKilledPointsAwardedSignal, OnUnitKilledPointsAwarded);
        }

        private void OnLootCollected(LootCollectedSignalParams parms)
        {
            var screenPosition = matchHudService.CalcHudLocalPositionFromTilePosition(parms.lootPosition);
            // The collected amount is the difference between the two totals, so funds going from
            // 100 to 150 animate a gain of 50.
            var fundsCollected = parms.finalFunds - parms.initialFunds;

            view.FundsCollectedAnim(
                screenPosition,
                parms.collectedByPlayer,
                fundsCollected,
                parms.initialFunds,
                parms.finalFunds);
        }

        private void OnUnitKilledPointsAwarded(PlayerStateModel awardedPlayer, UnitModel unitModel, int initialPoints, int newPoints)
        {
            if (unitModel.pointValue == 0) return; //fast out

            // The animation starts at the killed unit's current tile and uses the awarded player's
            // colour for the current match.
            var screenPosition = matchHudService.CalcHudLocalPositionFromTilePosition(unitModel.currentTile.position);
            var playerColor = playerColorService.GetMatchPlayerColor(currentMatchService.currentMatch, awardedPlayer);

            view.UnitKilledAddPointsAnim(
                screenPosition,
                unitModel,
                awardedPlayer,
                initialPoints,
                newPoints,
                playerColor);
        }
    }
}
