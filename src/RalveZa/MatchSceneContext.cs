/*
 * Sets up the match scene's StrangeIoC context in three stages. Core setup swaps in a signal
 * command binder. Binding maps services, views, mediators and signal-to-command chains, with the
 * one injection binder shared under several names so other code reaching for a cross-context
 * binder gets this match's binder. Launch dispatches StartSignal, whose commands set up the game
 * object services and start the battle flow; later flow steps run through the other signals'
 * chains. On removal it cleans up the player command and network message services and announces
 * its own removal.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using strange.framework.api;
using UnityEngine;
using RalveZa.EntitySelectionSystem;
using RalveZa.Spark;
using RalveZa.Spark.Impl;

namespace RalveZa
{
	/// <summary>
	/// The context for the match scene. It joins the battle core's match bindings to the match's
	/// own: the services and views set on MatchSceneRoot, the match and HUD mediators, and the
	/// match signals to their commands. Its StartSignal starts the battle flow.
	/// </summary>
	public class MatchSceneContext : MVCSContext
	{
		/// <summary>
		/// This constructor passes no view to the base, so a context view must be set before
		/// startup: mapBindings casts contextView to a GameObject.
		/// </summary>
		public MatchSceneContext()
		{
		}

		/// <summary>
		/// With autoStartup true the base starts the context at once, so the root's fields must
		/// already be set when this runs.
		/// </summary>
		public MatchSceneContext(MonoBehaviour view, bool autoStartup) : base(view, autoStartup)
		{
		}

		protected override void addCoreComponents()
		{
			// The base binds its own ICommandBinder first; unbinding it before rebinding leaves
			// only the signal binder for that key.
			base.addCoreComponents();
			// Signals, not events, drive the commands of this context; the match's MonoBehaviourCommands are added as components.
			injectionBinder.Unbind<ICommandBinder>();
			// The commandBinder used in mapBindings binds signal types to commands, and that needs
			// this binder.
			injectionBinder.Bind<ICommandBinder>().To<MonoBehaviourSignalCommandBinder>().ToSingleton();
			// The pools make their instances through it.
			injectionBinder.Bind<IInstanceProvider>().Bind<IInjectionBinder>().ToValue(injectionBinder);
		}

		public override void Launch()
		{
			// Base launch runs first, so every binding is in place before the signal's commands
			// ask for them.
			base.Launch();

			// Runs once the match scene's root has started: the battle flow begins.
			var signal = injectionBinder.GetInstance<StartSignal>();
			// Runs the StartSignal chain bound in mapBindings: InitializeGameObjectServices, then
			// InitializeBattleFlowCommand.
			signal.Dispatch();
		}

		protected override void mapBindings()
		{
			base.mapBindings();
			// The battle core's match services first; PostSetup runs last, so it sees every binding.
			BattleCoreInjections.MatchContextInjections(this);

			// The cast throws if the context view is not a GameObject, and a missing
			// MatchSceneRoot leaves root null, so every root field read below would fail.
			MatchSceneRoot root = ((GameObject)contextView).GetComponent<MatchSceneRoot>();

			// The same binder goes under four names, so code asking for the match binder, the game
			// scene binder, the state machine binder or the battle core binder by name gets this
			// context's binder.
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.MATCH_INJECTION_BINDER).ToSingleton();
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.INJECTION_BINDER).ToSingleton();
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(StateMachineInjection.INJECTION_BINDER).ToSingleton();
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(BattleCoreInjections.NamedInjections.InjectionBinder).ToSingleton();
			// Named, so only injection points asking for MATCH_CONTEXT_VIEW get the root's
			// GameObject; an unnamed GameObject request does not match it.
			injectionBinder.Bind<GameObject>().ToValue(root.gameObject).ToName(GameSceneInjection.MATCH_CONTEXT_VIEW).ToSingleton();

			// The services and views set on the match scene's root.
			injectionBinder.Bind<IMatchHudService>().ToValue(root.hudService);
			// Each of these bindings takes the object the root field holds now; assigning another
			// object to the field later does not change what gets injected.
			injectionBinder.Bind<IPlayerCommandExecutor>().ToValue(root.playerCommandVisualExecutor);
			injectionBinder.Bind<IGameObjectService<UnitModel>>().ToValue(root.unitGameObjectService);
			injectionBinder.Bind<IGameObjectService<PlayerStateModel>>().ToValue(root.playerGameObjectService);
			injectionBinder.Bind<IGameObjectService<LootModel>>().ToValue(root.lootGameObjectService);
			injectionBinder.Bind<IGameObjectService<BuildingModel>>().ToValue(root.buildingGameObjectService);
			injectionBinder.Bind<IGameObjectService<TerrainModel>>().ToValue(root.terrainGameObjectService);
			injectionBinder.Bind<IUnitIndicatorsService>().ToValue(root.unitIndicatorsService);
			injectionBinder.Bind<IUnitThreatRangeService>().ToValue(root.unitThreatRangeService);
			injectionBinder.Bind<IMatchGridService>().ToValue(root.gridService);
			injectionBinder.Bind<ISparkAgentService>().ToValue(root.spark);
			injectionBinder.Bind<IMatchCameraService>().ToValue(root.matchCameraService);
			injectionBinder.Bind<IMatchTutorialService>().ToValue(root.matchTutorialService);
			injectionBinder.Bind<IMatchTrackEventVisualService>().ToValue(root.matchTrackEventVisualService);
			injectionBinder.Bind<IPlaybackController>().ToValue(root.playbackController);
			// Named bindings like this one and the four after it reach only injection points that
			// ask with the same name.
			injectionBinder.Bind<EntitySelectionController>().ToValue(root.entitySelectionController).ToName(NamedInjection.ENTITY_SELECTION_CONTROLLER);
			injectionBinder.Bind<TileHighlightsView>().ToValue(root.tileHighlightsView).ToName(NamedInjection.TILE_HIGHLIGHTS_VIEW);
			injectionBinder.Bind<AuraTileHighlightsView>().ToValue(root.auraTileHighlightsView).ToName(NamedInjection.AURA_TILE_HIGHLIGHTS_VIEW);
			injectionBinder.Bind<TileSelectionView>().ToValue(root.tileSelectionView).ToName(NamedInjection.TILE_SELECTION_VIEW);
			injectionBinder.Bind<HqLaserEffectView>().ToValue(root.hqLaserEffectView).ToName(NamedInjection.HQ_LASER_EFFECT_VIEW);
			injectionBinder.Bind<MatchIntroSplitscreen>().ToValue(root.splitscreenIntro);

			// Services re-established on every match.
			injectionBinder.Bind<IMatchPlayers>().To<MatchPlayers>().ToSingleton();
			// Not a singleton, as in the UI scene.
			injectionBinder.Bind<IUnitTraitService>().To<UnitTraitService>();
			// One battle flow machine and one entity selection machine are shared by every class
			// that injects them.
			injectionBinder.Bind<IStateMachine<BattleFlowBlackboard>>().To<GameStateMachine<BattleFlowBlackboard>>().ToSingleton();
			injectionBinder.Bind<IStateMachine<EntitySelectionBlackboard>>().To<GameStateMachine<EntitySelectionBlackboard>>().ToSingleton();
			// Not a singleton: each unit and building has its own.
			injectionBinder.Bind<IStateMachine<UnitStateBlackboard>>().To<GameStateMachine<UnitStateBlackboard>>();
			// The concrete class is bound to itself as a singleton, so it is injected by its own
			// type with no interface.
			injectionBinder.Bind<UnitActionSystemController>().ToSingleton();
			injectionBinder.Bind<IBattleNetworkMessageService>().To<BattleNetworkMessageService>().ToSingleton();
			injectionBinder.Bind<IClientMatchDebuggerService>().To<ClientMatchDebuggerService>().ToSingleton();
			injectionBinder.Bind<IMatchTimer>().To<MatchTimer>().ToSingleton();
			injectionBinder.Bind<IMatchLoadoutTimer>().To<MatchLoadoutTimer>().ToSingleton();
			injectionBinder.Bind<IPlayerControllerService>().To<PlayerControllerService>().ToSingleton();
			injectionBinder.Bind<IPlayerControllerHelperService>().To<PlayerControllerHelperService>().ToSingleton();
			injectionBinder.Bind<IDestroyUnitVisualHelperService>().To<DestroyUnitVisualHelperService>().ToSingleton();
			injectionBinder.Bind<IEmoteService>().To<EmoteService>().ToSingleton();
			// Singletons, so every class that injects one of these extension points shares the
			// same instance.
			injectionBinder.Bind<OnNewTurnVisualExtensionPoint>().ToSingleton();
			injectionBinder.Bind<OnUnitKilledVisualExtensionPoint>().ToSingleton();

			// The AI reuses its weighted actions and their parameters.
			injectionBinder.Bind<IPool<WeightedActionNode>>().To<Pool<WeightedActionNode>>().ToSingleton();
			// The pools are shared singletons.
			injectionBinder.Bind<IPool<SparkActionParams>>().To<Pool<SparkActionParams>>().ToSingleton();
			// The pooled types stay non-singleton so each time a pool needs a new object it gets a
			// fresh one through the injection binder bound as IInstanceProvider in
			// addCoreComponents.
			injectionBinder.Bind<WeightedActionNode>().To<WeightedActionNode>();
			injectionBinder.Bind<SparkActionParams>().To<SparkActionParams>();

			// When a view of one of these types appears under the match scene's root, the mediator
			// bound to it is attached.
			mediationBinder.Bind<UnitView>().To<UnitMediator>();
			mediationBinder.Bind<BuildingView>().To<BuildingMediator>();
			mediationBinder.Bind<PlayerView>().To<PlayerMediator>();
			mediationBinder.Bind<UnitVisualStateView>().To<UnitVisualStateMediator>();
			mediationBinder.Bind<UnitEmotesView>().To<UnitEmotesMediator>();
			mediationBinder.Bind<UnitEmotesPlaybackView>().To<UnitEmotesPlaybackMediator>();
			mediationBinder.Bind<GridView>().To<GridViewMediator>();
			mediationBinder.Bind<MovementPathView>().To<MovementPathMediator>();
			// This view is also bound by name as a value above; that binding serves injection,
			// while this one attaches its mediator when the view registers.
			mediationBinder.Bind<AuraTileHighlightsView>().To<AuraTileHighlightsMediator>();
			// MatchCameraMediator attaches to the view that MatchCameraZoomLogic requires on its
			// own GameObject.
			mediationBinder.Bind<MatchCameraView>().To<MatchCameraMediator>();
			mediationBinder.Bind<BrickAsEndTurnView>().To<BrickAsEndTurnMediator>();
			mediationBinder.Bind<MatchHudView>().To<MatchHudMediator>();
			mediationBinder.Bind<MatchHudTrailAnimsView>().To<MatchHudTrailAnimsMediator>();
			mediationBinder.Bind<HudActionsPanelView>().To<HudActionsPanelMediator>();
			mediationBinder.Bind<RadioButtonContainerView>().To<RadioButtonContainerMediator>();
			mediationBinder.Bind<HudDamageExchangeView>().To<HudDamageExchangeMediator>();
			mediationBinder.Bind<HudEndTurnButtonView>().To<HudEndTurnButtonMediator>();
			mediationBinder.Bind<HudObjectiveView>().To<HudObjectiveMediator>();
			mediationBinder.Bind<HudPlayerContainerView>().To<HudPlayerContainerMediator>();
			mediationBinder.Bind<HudPowerBarView>().To<HudPowerBarMediator>();
			mediationBinder.Bind<HudPowerBarsContainerView>().To<HudPowerBarsContainerMediator>();
			mediationBinder.Bind<HudScreenInnerGlowView>().To<HudScreenInnerGlowMediator>();
			mediationBinder.Bind<HudUnitInfoView>().To<HudUnitInfoMediator>();
			mediationBinder.Bind<PlayerControlsView>().To<PlayerControlsMediator>();
			mediationBinder.Bind<OpponentTimerView>().To<OpponentTimerMediator>();
			mediationBinder.Bind<SuperPowerListView>().To<SuperPowerListMediator>();
			mediationBinder.Bind<SuperPowerCancelButtonView>().To<SuperPowerCancelButtonMediator>();
			mediationBinder.Bind<ChatButtonView>().To<ChatButtonMediator>();
			mediationBinder.Bind<ChatWindowView>().To<ChatWindowMediator>();
			mediationBinder.Bind<MuteEmoteButtonView>().To<MuteEmoteButtonMediator>();
			mediationBinder.Bind<PauseMenuView>().To<PauseMenuMediator>();
			mediationBinder.Bind<RestartTurnButtonView>().To<RestartTurnButtonMediator>();
			mediationBinder.Bind<ReplaySkipButtonView>().To<ReplaySkipButtonMediator>();
			mediationBinder.Bind<SurrenderButtonView>().To<SurrenderButtonMediator>();
			mediationBinder.Bind<SurrenderDualCheckmarkView>().To<SurrenderDualCheckmarkMediator>();
			mediationBinder.Bind<ExitMatchButtonView>().To<ExitMatchButtonMediator>();
			mediationBinder.Bind<ReloadMatchShadersButtonView>().To<ReloadMatchShadersButtonMediator>();
			// Views not bound here get no mediator when they appear under the root.
			mediationBinder.Bind<MatchResultsScreenView>().To<MatchResultsScreenMediator>();

			// The battle flow: the game object services are made ready, then the flow's states
			// take the match from its loading to its end.
			commandBinder.Bind<StartSignal>().To<InitializeGameObjectServices>().To<InitializeBattleFlowCommand>().InSequence();
			// Each runs in sequence; the last command tells the battle flow the step is done.
			commandBinder.Bind<InitMatchMapSignal>().To<LoadMapBundleCommand>().To<InitMapRelatedServicesCommand>().InSequence();
			// With InSequence each command finishes before the next starts, so a command can rely
			// on every earlier one in its chain having completed; these four end with
			// DispatchMatchSceneCompleteSignal.
			commandBinder.Bind<InitMatchSceneSignal>().To<InitMatchRelatedServicesCommand>().To<LoadMatchTriggersCommand>().To<UpdatePlayerProfileDataCommand>().To<DispatchMatchSceneCompleteSignal>().InSequence();
			// Seven commands, from DispatchMatchStateBeginSignal to
			// DispatchMatchStateCompleteSignal, the begin and complete dispatches framing the
			// state setup.
			commandBinder.Bind<InitMatchStateSignal>().To<DispatchMatchStateBeginSignal>().To<GetMatchStateVoCommand>().To<InitMatchStateCommand>().To<InitTurnActionsCommand>().To<InitMatchServicesCommand>().To<InitMatchViewToStateCommand>().To<DispatchMatchStateCompleteSignal>().InSequence();
			// A new turn sets up the local player and the scene, waits in
			// WaitForStartNewTurnCommand, executes the turn, and then dispatches that the sequence
			// is complete.
			commandBinder.Bind<StartNewTurnSignal>().To<SetupLocalPlayerCommand>().To<SetupSceneForNewTurnCommand>().To<WaitForStartNewTurnCommand>().To<ExecuteNewTurnCommand>().To<DispatchStartNewTurnSequenceCompleteSignal>().InSequence();
			// From here on, each signal runs a single command.
			commandBinder.Bind<PresentMatchHudSignal>().To<PresentMatchHudCommand>();
			commandBinder.Bind<TransitionToMatchGameplaySignal>().To<TransitionToMatchGameplayCommand>();
			commandBinder.Bind<TransitionToNewTurnSignal>().To<TransitionToNewTurnCommand>();
			commandBinder.Bind<SetupEntitiesSignal>().To<SetupEntitiesCommand>();
			commandBinder.Bind<UnitDestroyedSignal>().To<DestroyUnitCommand>();
			commandBinder.Bind<HQKilledVisualSignal>().To<HQKilledVisualCommand>();
			commandBinder.Bind<HudTogglePointsPreviewSignal>().To<HudTogglePointsPreviewCommand>();
			commandBinder.Bind<ToggleUnitPointsPreviewSignal>().To<ToggleUnitPointsPreviewCommand>();

			// Runs after every binding above, so it can read or override any of them.
			BattleCoreInjections.PostSetup(this);
		}

		public override void OnRemove()
		{
			// The binder is still used after the base removal, so the instances fetched below must
			// still resolve then.
			base.OnRemove();

			// The match's player commands and its network messages' listeners go with it.
			injectionBinder.GetInstance<IPlayerCommandService>().CleanUp();
			// Both services resolve as the singletons bound for this match, so it is this match's
			// instance that gets cleaned up.
			injectionBinder.GetInstance<IBattleNetworkMessageService>().Cleanup();

			// The signal carries this context, so listeners know which context was removed.
			var signal = injectionBinder.GetInstance<ContextRemovedSignal>();
			signal.Dispatch(this);
		}
	}
}
