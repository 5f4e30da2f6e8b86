/*
 * Publishes the match on the static BattleCoreInjections.singletons holder, then initializes the
 * match services with the match model and the model factories with its state. The holder must
 * already exist, so PostSetup has to run before this command executes.
 */
using strange.extensions.command.impl;

namespace RalveZa {
    public class InitMatchRelatedServicesCommand : Command {
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public ITerrainModelFactory terrainModelFactory { get; set; }
        [Inject] public IBuildingModelFactory buildingModelFactory { get; set; }
        [Inject] public IUnitModelFactory unitModelFactory { get; set; }
        [Inject] public ILootModelFactory lootModelFactory { get; set; }
        [Inject] public IDestroyUnitHelperService destroyUnitHelperService { get; set; }
        [Inject] public IAuraService auraService { get; set; }

        [Inject]
        public MatchModel paramMatch { get; set; }

        public override void Execute() {
            BattleCoreInjections.singletons.match = paramMatch;
            playerCommandService.Init(paramMatch);
            destroyUnitHelperService.Init(paramMatch);
            auraService.Init(paramMatch);
            // The factories receive only the match state, not the whole match model.
            buildingModelFactory.Init(paramMatch.state);
            unitModelFactory.Init(paramMatch.state);
            lootModelFactory.Init(paramMatch.state);
            terrainModelFactory.Init(paramMatch.state);
        }
    }
}
