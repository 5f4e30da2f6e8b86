/*
 * Declares the battle-core signals and sets up dependency-injection bindings for two StrangeIoC
 * context levels. MainContextInjections registers data providers and factories as cross-context
 * bindings, so child contexts can resolve them. MatchContextInjections registers match-local
 * services and signals, plus one signal-to-command mapping, on a match context. PostSetup must run
 * after the match bindings exist: it builds a BattleCoreSingletons object and fills its [Inject]
 * properties from that context. It then publishes the object through a static field that other
 * code, such as InitMatchRelatedServicesCommand, reads.
 */
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;

namespace RalveZa {
	public class AnalyticSignal : Signal<string, Dictionary<string, object>> {
    }

    public class TrackEventSignal : Signal<TrackEventParams> { }
    public class HandleCommandExecutedSignal : Signal<CommandExecution> { }
	public static class BattleCoreInjections {
        public enum NamedInjections {
            InjectionBinder,
        }

        public static BattleCoreSingletons singletons;

        public static void MainContextInjections(IInjectionBinder injectionBinder) {
            // Only the serializer lacks ToSingleton here, so each injection of it gets a new
            // instance rather than a shared one.
            injectionBinder.Bind<IPlayerCommandSerializer<string>>().To<StringPlayerCommandSerializer>().CrossContext();
            injectionBinder.Bind<IMatchDataController>().To<MatchDataController>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAttachmentFactory>().To<AttachmentFactory>().ToSingleton().CrossContext();
            injectionBinder.Bind<IComponentDataProvider>().To<ComponentDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<ILootDataProvider>().To<LootDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<ITerrainDataProvider>().To<TerrainDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IMapDataProvider>().To<MapDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IMissionDataProvider>().To<MissionDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IMatchSettingsDataProvider>().To<MatchSettingsDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IMissionObjectiveDataProvider>().To<MissionObjectiveDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAttachmentDataProvider>().To<AttachmentDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IMovementCostDataProvider>().To<MovementCostDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IUnitDataProvider>().To<UnitDataProvider>().ToSingleton().CrossContext();
            injectionBinder.Bind<IComponentFactory>().To<ComponentFactory>().ToSingleton().CrossContext();
            injectionBinder.Bind<IUnitModelFactory>().To<UnitModelFactory>().ToSingleton().CrossContext();
        }

        /// <summary>
        /// These bindings go only into the given match context, not cross-context, so each match
        /// context gets its own service instances.
        /// </summary>
        public static void MatchContextInjections(CrossContext context) {
            context.injectionBinder.Bind<ILootModelFactory>().To<LootModelFactory>().ToSingleton();
            context.injectionBinder.Bind<IBuildingModelFactory>().To<BuildingModelFactory>().ToSingleton();
            context.injectionBinder.Bind<ITerrainModelFactory>().To<TerrainModelFactory>().ToSingleton();
            context.injectionBinder.Bind<IPlayerCommandService>().To<PlayerCommandService>().ToSingleton();
            // Not a singleton, so every injection point receives a fresh controller.
            context.injectionBinder.Bind<IPlayerCommandExtensionController>().To<PlayerCommandExtensionController>();
            context.injectionBinder.Bind<IAuraService>().To<AuraService>().ToSingleton();
            context.injectionBinder.Bind<ICombatCalculations>().To<CombatCalculations>().ToSingleton();
            context.injectionBinder.Bind<IDestroyUnitHelperService>().To<DestroyUnitHelperService>().ToSingleton();
            context.injectionBinder.Bind<ISwfUnitRangeGenerator>().To<SwfUnitRangeGenerator>().ToSingleton();
            context.injectionBinder.Bind<ISwfPathfinder>().To<SwfPathfinder>().ToSingleton();
            context.injectionBinder.Bind<IPlayerCommandDeserializer<string>>().To<StringPlayerCommandDeserializer>().ToSingleton();
            context.injectionBinder.Bind<IMatchTrackEventService>().To<MatchTrackEventService>().ToSingleton();
            // Signals are bound as singletons so that every dispatcher and listener in the match
            // context shares one instance of each signal.
            context.injectionBinder.Bind<UnitFinishedAllMovesSignal>().ToSingleton();
            context.injectionBinder.Bind<ModelCommandCompleteSignal>().ToSingleton();
            context.injectionBinder.Bind<OnPreCommandExecutionCustomExtensionPoint>().ToSingleton();
            context.injectionBinder.Bind<OnUnitKilledModelExtensionPoint>().ToSingleton();
            context.injectionBinder.Bind<OnNewTurnModelExtensionPoint>().ToSingleton();

            // The command binder is resolved from the context's own injector. After this mapping,
            // dispatching UpdateAllUnitRangesSignal runs a new UpdateAllUnitRangesCommand.
            var binder = context.injectionBinder.GetInstance<ICommandBinder>();

            binder.Bind<UpdateAllUnitRangesSignal>().To<UpdateAllUnitRangesCommand>();
        }

        public static void PostSetup(CrossContext context) {
            // Each call replaces the static holder, so only the services of the most recent
            // context are reachable through singletons.
            singletons = new BattleCoreSingletons();
            context.injectionBinder.injector.Inject(singletons);
        }
    }

    /// <summary>
    /// PostSetup fills the [Inject] properties of this holder. match is not injected and stays null
    /// until InitMatchRelatedServicesCommand assigns it.
    /// </summary>
    public class BattleCoreSingletons
    {
        [Inject] public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }
        [Inject] public IDestroyUnitHelperService destroyUnitHelperService { get; set; }
        [Inject] public ICombatCalculations combatCalculations { get; set; }
        [Inject] public IAuraService auraService { get; set; }
        [Inject] public TrackEventSignal trackEventSignal { get; set; }
        [Inject] public IPlayerCommandService playerCommandService { get; set; }
        [Inject] public IMatchTrackEventService matchTrackEventService { get; set; }
        [Inject] public IComponentFactory componentFactory { get; set; }

        public MatchModel match;
    }
}
