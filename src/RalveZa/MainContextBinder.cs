/*
 * Registers, through StrangeIoC, what the game's contexts inject and which commands each signal
 * starts. Bind always adds the view-to-mediator pairs. Only for Context.firstContext does it go
 * on, in this order: the injection-binder names, the MainRoot instances, the lazily built
 * singleton services and data providers, the shared signals, the command chains, and last the
 * components added to the root. Signals come before commands so that the command bindings attach
 * to the shared signal instances. Components come last because adding them wakes code that injects
 * the rest. OnRemove dispatches the shared ContextRemovedSignal with the binder's context.
 */
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using UnityEngine;
using RalveZa.BundlePipeline;
using RalveZa.TriggerSystem;
using RalveZa.TriggerSystem.Impl;
using RalveZa.TriggerSystem.Serialization.Impl;

namespace RalveZa
{
	/// <summary>
	/// The bindings every context shares. The first context (MainContext, the boot scene's) binds
	/// the services, data providers and shared signals cross-context, so the scenes' contexts
	/// reach them through the cross-context binder, and binds StartSignal to the start commands.
	/// The mediators of the views that may sit under any context are bound in each context that
	/// calls Bind.
	/// </summary>
	public class MainContextBinder
	{
		/// <summary>
		/// The context whose binders every method here writes to. Bind compares it with
		/// Context.firstContext to choose between the mediation-only set and the full set of
		/// bindings.
		/// </summary>
		private readonly MVCSContext context;

		/// <summary>
		/// Only stores the context; nothing is bound until Bind. The properties below read the
		/// context's binders at each use, so those binders need to exist when Bind runs, not at
		/// construction.
		/// </summary>
		public MainContextBinder(MVCSContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Read from the context on every use, never cached. The binder is the cross-context kind:
		/// a binding marked CrossContext here is seen by every other context's binder, and a
		/// binding without the mark stays in this context.
		/// </summary>
		private ICrossContextInjectionBinder injectionBinder { get { return context.injectionBinder; } }

		/// <summary>
		/// Binding a signal type here makes each dispatch of that signal run the given commands.
		/// The signal instance comes from the injection binder, which makes a local singleton only
		/// when that type is not already bound.
		/// </summary>
		private ICommandBinder commandBinder { get { return context.commandBinder; } }

		/// <summary>
		/// The object the context was built on. The cast throws unless it is a GameObject. It
		/// carries MainRoot and receives the component services and the views child added in
		/// BindComponentServices.
		/// </summary>
		private GameObject contextView { get { return (GameObject)context.contextView; } }

		/// <summary>
		/// Runs for any context, but the full set goes in only once, for the first context. A later
		/// context that calls Bind gets only its mediation bindings and relies on the cross-context
		/// ones already made.
		/// </summary>
		public void Bind()
		{
			// Mediation bindings belong to one context, unlike the cross-context injection
			// bindings, so they go in before the check that ends Bind for later contexts.
			BindViews();

			// A later context already reaches these through the cross-context binder; binding them
			// again would replace the shared singletons with new ones.
			if (context != Context.firstContext)
			{
				// Returning here also skips BindCommands, so StartSignal's sequence and the login
				// chains are bound only in the first context.
				return;
			}

			// The steps from here through BindCommands only register how to get each instance.
			// ToSingleton classes are built on their first request, not during Bind, so the order
			// of these calls matters only where the comments below give a reason.
			BindInjectionBinders();
			BindRootServices();
			BindServices();
			BindDataProviders();
			// Must come before BindCommands. The command binder takes a signal's instance from the
			// injection binder and binds a new local singleton only when none exists. Binding the
			// shared signals first therefore makes the command chains listen on the cross-context
			// instances that every context dispatches.
			BindSignals();
			BindCommands();
			// Last: the services that are components wake, and the views among them are injected,
			// as they are added, so everything they inject has to be bound by then.
			BindComponentServices();
		}

		/// <summary>
		/// Tells the listeners that the main context is gone.
		/// </summary>
		public void OnRemove()
		{
			// ContextRemovedSignal is the shared cross-context singleton. GetInstance resolves it
			// through the cross-context binder even when this binder's context is a later one, and
			// listeners in every context hear this one dispatch.
			var signal = injectionBinder.GetInstance<ContextRemovedSignal>();
			// Passes this binder's own context, so a listener can tell which context was removed.
			signal.Dispatch(context);
		}

		/// <summary>
		/// Each pair makes the mediator for a view of that type when such a view registers with
		/// this context. A view under a context whose binder made no such pair gets no mediator.
		/// </summary>
		private void BindViews()
		{
			// BrickView is also bound by value from MainRoot in BindRootServices, under a name.
			// That instance gets its BrickMediator through this pair like any other BrickView.
			context.mediationBinder.Bind<BrickView>().To<BrickMediator>();
			context.mediationBinder.Bind<BrickButtonView>().To<BrickButtonMediator>();
			context.mediationBinder.Bind<LoginLandingView>().To<LoginLandingMediator>();
			context.mediationBinder.Bind<GDPRView>().To<GDPRMediator>();
			context.mediationBinder.Bind<ServerStatusView>().To<ServerStatusMediator>();
			context.mediationBinder.Bind<BattleTypeMenuView>().To<BattleTypeMenuMediator>();
		}

		/// <summary>
		/// Binds the context's own binder and view object as values under names. A value binding
		/// always hands out that exact instance, never a new one.
		/// </summary>
		private void BindInjectionBinders()
		{
			// Both are cross-context, so code in any context that asks for these two names gets
			// the first context's binder and root object, not its own.
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.MAIN_INJECTION_BINDER).CrossContext();
			injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(GameSceneInjection.MAIN_CONTEXT_VIEW).CrossContext();
			// The boot scene's own: the global triggers and the login states are built through it.
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.INJECTION_BINDER);
			// A second name for the same binder, also without CrossContext. Two named bindings of
			// one type can coexist because the name is part of the binding's key.
			injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(StateMachineInjection.INJECTION_BINDER);
		}

		/// <summary>
		/// The services set on the boot scene's root.
		/// </summary>
		private void BindRootServices()
		{
			// The context view has to carry a MainRoot. GetComponent returns null when it does
			// not, and the next line then throws. Each service field is read once here and bound
			// as that instance, so the fields must be set before Bind runs.
			var root = contextView.GetComponent<MainRoot>();
			// Value bindings: every context that injects these gets the MainRoot's own objects.
			// The binder does not construct them, so no constructor of theirs runs here.
			injectionBinder.Bind<IScreenBlurService>().ToValue(root.screenBlurService).CrossContext();
			injectionBinder.Bind<ITravelTrailsService>().ToValue(root.travelTrailsService).CrossContext();
			injectionBinder.Bind<IPlayerColorService>().ToValue(root.playerColorService).CrossContext();
			injectionBinder.Bind<IFadeToBlackService>().ToValue(root.fadeToBlackService).CrossContext();
			// Named, so only an injection that asks for NamedInjection.BRICK_VIEW receives this
			// instance. An unnamed BrickView injection does not find it.
			injectionBinder.Bind<BrickView>().ToValue(root.brickView).ToName(NamedInjection.BRICK_VIEW).CrossContext();
		}

		/// <summary>
		/// Each ToSingleton binding builds its class, with its injections, on the first request
		/// from any context. It then hands that one instance to every later request, so state held
		/// by a service is shared across scenes.
		/// </summary>
		private void BindServices()
		{
			// The user model is bound the same way as the services, so every context reads and
			// changes one user.
			injectionBinder.Bind<IUserModel>().To<UserModel>().ToSingleton().CrossContext();
			injectionBinder.Bind<IOperationExecutor>().To<OperationExecutor>().ToSingleton().CrossContext();
			injectionBinder.Bind<INetworkService>().To<NetworkService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IBattleNetworkService>().To<BattleNetworkService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IServerTimeService>().To<ServerTimeService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ICloudPlayerPrefsService>().To<CloudPlayerPrefsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IGameDataFetcher>().To<GameDataFetcher>().ToSingleton().CrossContext();
			injectionBinder.Bind<IAnalyticsService>().To<AnalyticsService>().ToSingleton().CrossContext();
			// This is the only binding of IAnalyticsNetworkService made here, and it is named. An
			// injection must name EAnalyticsNetworkService.Turbo to receive the Turbo service.
			injectionBinder.Bind<IAnalyticsNetworkService>().To<TurboAnalyticsNetworkService>().ToSingleton().ToName(EAnalyticsNetworkService.Turbo).CrossContext();
			injectionBinder.Bind<IFacebookAuthProvider>().To<FacebookAuthProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IPlatformAuthProvider>().To<PlatformAuthProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ITurboAuthProvider>().To<TurboAuthProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IRegisterDeviceService>().To<STPRegisterDeviceService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IGameIntroService>().To<GameIntroService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IInputService>().To<UniversalInputService>().ToSingleton().CrossContext();
			injectionBinder.Bind<INavigationService>().To<UINavigationService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IGraphicsOptionsService>().To<GraphicsOptionsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IDefaultOptionsService>().To<DefaultOptionsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IAtlasReplacementService>().To<AtlasReplacementService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IBundledTexturesLibrary>().To<BundledTexturesLibrary>().ToSingleton().CrossContext();
			injectionBinder.Bind<IShaderLibraryService>().To<ShaderLibraryService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMapTextureLibraryService>().To<MapTextureLibraryService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IRarityColorService>().To<RarityColorService>().ToSingleton().CrossContext();
			// Keyed on the closed generic IResourceLoadingService<Texture>. A loading service for
			// another resource type would need a binding of its own.
			injectionBinder.Bind<IResourceLoadingService<Texture>>().To<TextureLoadingService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IInventoryService>().To<InventoryService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IUnitInventoryService>().To<UnitInventoryService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IDeckCollectionService>().To<DeckCollectionService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IArmyLineSaveManager>().To<ArmyLineSaveManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISuperPowersService>().To<SuperPowersService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IProductService>().To<ProductService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IPurchaseService>().To<PurchaseService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IActivateService>().To<ActivateService>().ToSingleton().CrossContext();
			// AndroidIAPService answers IIAPService with no platform check in this binder.
			injectionBinder.Bind<IIAPService>().To<AndroidIAPService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IAcceleratorService>().To<AcceleratorService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IXPService>().To<XPService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IFeatureLockingService>().To<FeatureLockingService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IQuestService>().To<QuestService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IRewardsService>().To<RewardsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ICampaignService>().To<CampaignService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IPuzzleService>().To<PuzzleService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILoginCalendarService>().To<LoginCalendarService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILeaderboardService>().To<LeaderboardService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMessagePortalService>().To<MessagePortalService>().ToSingleton().CrossContext();
			injectionBinder.Bind<INotificationService>().To<NotificationService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IPlayerProfileService>().To<PlayerProfileService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IFriendsService>().To<FriendsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ITipsService>().To<TipsService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IUITutorialService>().To<UITutorialService>().ToSingleton().CrossContext();
			// Two keys share one binding, so injecting either ITriggerIDService or
			// UITriggerIDService yields the same UITriggerIDService singleton.
			injectionBinder.Bind<ITriggerIDService>().Bind<UITriggerIDService>().To<UITriggerIDService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMatchService>().To<MatchService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMatchSettingsFactory>().To<MatchSettingsFactory>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMatchmakerService>().To<MatchmakerService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IMatchSceneLock>().To<MatchSceneLock>().ToSingleton().CrossContext();
			injectionBinder.Bind<IObjectivesService>().To<ObjectivesService>().ToSingleton().CrossContext();
			injectionBinder.Bind<IGameModeManager>().To<GameModeManager>().ToSingleton().CrossContext();
			// One trigger service holds every group, the global triggers and each match's; a loader
			// is made for each group, through the binder of the context that loads it.
			injectionBinder.Bind<ITriggerService>().To<TriggerService>().ToSingleton().CrossContext();
			injectionBinder.Bind<ITriggerDataLoader>().To<TriggerDataLoader>().CrossContext();
			// No ToSingleton here either. Every injection of ITriggerValueCreator builds a new
			// TriggerValueCreator, just as each ITriggerDataLoader injection does.
			injectionBinder.Bind<ITriggerValueCreator>().To<TriggerValueCreator>().CrossContext();
		}

		private void BindDataProviders()
		{
			// Runs first among the providers and is handed this first context's binder. Whatever
			// it registers therefore sits alongside the providers below.
			BattleCoreInjections.MainContextInjections(injectionBinder);
			injectionBinder.Bind<IManifestFileDataProvider>().To<ManifestFileDataProvider>().ToSingleton().CrossContext();
			// Not a singleton: each injection of IMatchDataContainer gets a freshly built
			// MatchDataContainer, so two users never share one container.
			injectionBinder.Bind<IMatchDataContainer>().To<MatchDataContainer>().CrossContext();
			// One TriggerDataProvider serves every context, while the trigger loaders bound in
			// BindServices are made anew per request.
			injectionBinder.Bind<ITriggerDataProvider>().To<TriggerDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IAchievementDataProvider>().To<AchievementDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ICampaignDataProvider>().To<CampaignDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ICredDataProvider>().To<CredDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IExperienceDataProvider>().To<ExperienceDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IGachaInfoDataProvider>().To<GachaInfoDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILeaderboardDataProvider>().To<LeaderboardDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILocalizationDataProvider>().To<LocalizationDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IProductCatalogDataProvider>().To<ProductCatalogDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISensoTrainingDataProvider>().To<SensoTrainingDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IShopCardsDataProvider>().To<ShopCardsDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISparkBehaviorDataProvider>().To<SparkBehaviorDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISparkProfileDataProvider>().To<SparkProfileDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ITagCatalogDataProvider>().To<TagCatalogDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<ITipsDataProvider>().To<TipsDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IUnitSortingDataProvider>().To<UnitSortingDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IUnlocksDataProvider>().To<UnlocksDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<IUpgradeDataProvider>().To<UpgradeDataProvider>().ToSingleton().CrossContext();
			// Keyed on the exact closed generic type. Only an injection of
			// IReactiveItemInventoryDataProvider<List<EventVO>> finds EventsDataInventoryProvider.
			injectionBinder.Bind<IReactiveItemInventoryDataProvider<List<EventVO>>>().To<EventsDataInventoryProvider>().ToSingleton().CrossContext();
		}

		/// <summary>
		/// Singletons, so the side that dispatches and the side that listens share one instance, in
		/// every context. The match scene's own signals are its context's (MatchSceneContext).
		/// </summary>
		private void BindSignals()
		{
			// Bind with no To binds the signal type to itself. If a context binds one of these
			// types again locally, that context gets a separate instance, and its listeners hear
			// nothing dispatched on this one.
			injectionBinder.Bind<AICommandExecutedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AICommandGeneratedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AchievementAddedOnNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AchievementOperationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AcknowledgeMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AddCoreCamerasSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AddFpsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AllPlaybackCommandsCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<AllUnitsMovedSignal>().ToSingleton().CrossContext();
			// Also command-bound to ReInitInventoryCommand in BindCommands. That binding takes
			// this shared instance, so a dispatch from any context runs the command.
			injectionBinder.Bind<AssociateLoginCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BackButtonClickedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BackButtonFunctionChangedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BattleFlowPlayerTurnStateEnteredSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BattleNetworkMessageSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BattleProcessAtGameOVerStateSignals>().ToSingleton().CrossContext();
			injectionBinder.Bind<BreakTriggerEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickClearSpeechSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickDeployedForHUDSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickDeployedForResultsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickFinishCurrentAnimSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMatchTimerCountdownStarted>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMatchTimerEndedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMatchTimerStartedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMatchTimerUpdatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMechPlayAnimTriggerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMoveToMarkerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickMoveToPositionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickPlayAnimSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetClickableSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetEmotionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetEnabledSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetEnginesOnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetEyeColorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetPlayerEyeColorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetSceneSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetSpeechSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickSetVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickShowEndTurnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickShowLaserDamageSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BrickTappedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BuildingDestroyedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BundleCachingSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BundleManifestReloadedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<BundleServiceReadySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CSSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CampaignNodeSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CancelMatchmakingSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ClaimAchievementResponseSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ClearMovementPathSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ClickedOutsidePlayAreaSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ClosePauseMenuDialogSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CloudDataChangedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CloudDataReceivedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ConfirmDialogCloseSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ConfirmDialogSignal>().ToSingleton().CrossContext();
			// The instance OnRemove dispatches.
			injectionBinder.Bind<ContextRemovedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CreateMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CredChangeNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<CustomizeUnitSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<DataLoadTimedoutSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<DeepLinkSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<DeployLoadoutMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<DeselectFactoryActions>().ToSingleton().CrossContext();
			injectionBinder.Bind<DisableEntitySelectionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<DismissPauseMenuSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EnableEntitySelectionControllerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EndTurnButtonPressedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EndTurnButtonSetLockedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EndTurnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EnemyPlayerSelectedTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EnterCampaignMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<EntitySelectionDisabled>().ToSingleton().CrossContext();
			injectionBinder.Bind<EntitySelectionEnabled>().ToSingleton().CrossContext();
			injectionBinder.Bind<EquipUnitButtonClickedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ExitMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<FacebookLoginStateChangedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<FactoryButtonSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ForceResyncSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ForceUnitRefreshSignal>().ToSingleton().CrossContext();
			// Bound here before BindCommands so that the post-login sequence listens on this
			// shared instance and runs whichever context dispatches it.
			injectionBinder.Bind<GDPRConfirmedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GameOpenedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GarageLoadSensoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GarageToggleSceneVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GenericEnumTriggerEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GenericStringTriggerEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GlobalTriggersActivatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GoBackSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GoToFTUESignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GoToGarageSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GoToUISceneSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GotoTriggerEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GrantUnlockAcknowledgementItemSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GraphicsOptionsBloomActiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<GraphicsOptionsColorCorrectionActiveSignal>().ToSingleton().CrossContext();
			// A Signal<PlayerCommandResultExtensionData> shared like the rest. Its listeners and
			// its dispatcher get the same instance even when they sit in different contexts.
			injectionBinder.Bind<HackyOnNewTurnVisualExtensionPoint>().ToSingleton().CrossContext();
			injectionBinder.Bind<HandleCommandExecutedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideChatWindowSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideFactoryActionsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideLoadingScreenSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideUnitActionsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideUnitDamageExchangeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HideUnitInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HqPresentedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HqStartingSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudDepletePowerBarSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudEndTurnLaserActivatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudHideLaserButtonSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudMatchSettingsDisabledSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudPreviewPlayerFundsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudSetBrickExitAnimation>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudSetObjectiveTextSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudSetPlayerScoreBarShutterStateSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudShowLaserButtonSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudShowPersistentObjectiveGoalSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudTileSelectedHackSetSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudToggleObjectiveDescriptionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudUpdatePlayerFundsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<HudUpdatePlayerScoreSignal>().ToSingleton().CrossContext();
			// InitAuthCommand ends StartSignal's sequence. This shared signal also runs it on its
			// own, without the steps before it.
			injectionBinder.Bind<InitAuthSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InitIAPSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InitMatchSceneCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InitMatchStateBeginSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InitMatchStateCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InputFilterStatusSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<InventoryUpdatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LeaderboardCalendarResetSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LeaderboardDebugResetSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LeaderboardRefreshCalendarSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LeaderboardResetButtonSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LeaderboardResetSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LevelChangedNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadCurrentMatchSignal>().ToSingleton().CrossContext();
			// Runs LoadLocalizationDataCommand on its own dispatches, apart from its run inside
			// the start sequence.
			injectionBinder.Bind<LoadLocalizationDataSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadMatchSceneBeginSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadQuickMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadSceneAdditiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadSceneSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadingScreenSetButtonVisibleSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadingScreenSetTextSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadingScreenShowTapToContinueSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoadingScreenTapToContinueDoneSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LocalKeycardCreatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LocalPlayerTurnStartedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoginFailSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoginProcessSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LoginSignal>().ToSingleton().CrossContext();
			// Command-bound to GDPRPopupCommand, so a login success dispatched from any context
			// starts that popup.
			injectionBinder.Bind<LoginSuccessSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LogoutSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LootCollectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<LootInitializingSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchLoadoutTimerStoppedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchLoadoutTimerTimedoutSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchLoadoutTimerUpdatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchNotificationServiceSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchOperationSignal>().ToSingleton().CrossContext();
			// Shared with the command binding that sends the load-complete analytics, so the
			// scene's dispatch reaches that command.
			injectionBinder.Bind<MatchSceneFullyLoadedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchTimerStarted>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchTimerStopped>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchTimerTimeout>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchTimerUpdated>().ToSingleton().CrossContext();
			injectionBinder.Bind<MatchTutorialTimerDoneSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<NonPlayerControllerEndedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<NonPlayerControllerStartedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<NotificationServiceSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ObjectiveProgressUpdatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<OnDamagePredictionCustomExtensionPoint>().ToSingleton().CrossContext();
			injectionBinder.Bind<OnTurnTransitionExtensionPoint>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlatformLoginStateChangedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayLocalPlayerTurnStartedUnitEffectSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayReplayAgainSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerCanceledActionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerConfirmedActionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerControllerStartedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerDraggedOntoTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLongTappedTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerPreviewingActionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerSelectedTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerTurnEndedOnEnterSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerTurnEndedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PresentNotificationsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ProfileDetailCloseSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ProfileDetailSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PullToRefreshStartedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PurchaseButtonEnabledSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<PurchaseCompleteSignal>().ToSingleton().CrossContext();
			// Starts PurchaseCommand, which is bound pooled in BindCommands.
			injectionBinder.Bind<PurchaseSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<QuestServiceNotificationRefreshSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<QuickBattleCellSelected>().ToSingleton().CrossContext();
			injectionBinder.Bind<QuitAppSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<QuitRequestSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ReadyToStartNewTurnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RecruitUnitButtonClickedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RefreshBadgesSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RefreshConfirmDialogSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RegisterDeviceSignal>().ToSingleton().CrossContext();
			// One of three triggers for LoadInitialScreenCommand, along with
			// UserNameConfirmedSignal and the end of the post-login sequence.
			injectionBinder.Bind<ReloadInitialScreenSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ReloadManifestsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RematchMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RepositionUnitActionsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RestartTurnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RewardReceiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RewardReceivedEnabledSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<RewardWindowDismissedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SaveUserNameItemSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SceneLoadedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SendAppLoadStateAnalyticsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SendInstallInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SendMatchLoadAnalyticsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SendRecoveredCrashInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetAuraTilesVisibleSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetBoostToWaitingStatusSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetChatButtonState>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetCinematicModeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetDamageExchangeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetEndTurnButtonActiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetFactoryActionVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetFactoryEnemyTurnSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetGridTileVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetHighlightUnitActionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetHudVisibilityStateSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetHudVisibleStateSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetInfoBarButtonEnabledStatesSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetInfoBarVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetMatchCameraLockedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetPlayerControlsSuspendedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetPlayerControlsVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetSuperPowerButtonSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetSuperPowerCancelSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetUnitDestroyedCelebrationOnOffSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetUnitReadyStateSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetUnitToInactiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetUserProfileCurrencyFilteringSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SetUserProfileCurrencyToCurrentValue>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowArrowOnTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowArrowOnUnitSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowChatWindowSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowConfirmDialogSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowDirectInviteNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowFactoryActionsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowGachaCardRevealSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowGachaOpenSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowHomeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowInfoUnitActionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowMatchmakerNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowMessageInboxSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowMoreInfoBasedOnEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowMultiplayerBattleSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowOpponentChatSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowPuzzleMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowRewardScreenSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowResultsScreenSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowShopSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowSuperPowerInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitActionsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitDamageExchangeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitEmoteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitInfoForTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitInfoLootSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitMoreInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ShowUnitTraitsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightHighlightMarkerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightHighlightTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightLockButtonSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightOverlayOnMarkerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightOverlayOnTileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightOverlaySetVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SpotlightWarmUpHandsSignal>().ToSingleton().CrossContext();
			// Not part of StartSignal's sequence. It runs StartDelayedCommand only on its own
			// dispatches.
			injectionBinder.Bind<StartDelayedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<StartNewTurnSequenceCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<StopTriggerEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerActivateIndicatorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerActivatedInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerActivatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerDeactivateIndicatorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerNumChargesChangedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuperPowerWasCancelledSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SurrenderMatchSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SuspendBadgesSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TierProgressionScreenZoneFocusSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TierPromotionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TileLongTappedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TileSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ToggleHomeTappiVisibilitySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TogglePauseMenuSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ToolTipExclusiveSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TrackEventSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TryUnitSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<TutorialResetViewSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UINavigationInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UINavigationPresentableStateChangeSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UINavigationReadySignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UINavigationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UINavigationViewPushedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UIOverlayDismissedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UITransitionSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UITriggerPressedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitActionSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitAttackedUnitSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitDamagedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitDeckButtonInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitDeckButtonSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitDeployedInfoSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitEquippedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitInfoPanelSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitKilledPointsAwardedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitKilledUnitSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitMoreInfoWindowDismissedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitRecruitedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UnitUpgradedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateAcceleratorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateBalanceFromServerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateBalanceSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateBoostTimerSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateExperienceProgressSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateExperienceVisualSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateInfoBarPlayerDetailsSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateInfoBarPlayerProfileSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateLevelProgressSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateMovementConfirmIndicatorSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateMovementPathSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpdateSensoLightingSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UpgradeUnitButtonClickedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UserColorChangedSignal>().ToSingleton().CrossContext();
			// Confirming a name runs LoadInitialScreenCommand through this shared instance.
			injectionBinder.Bind<UserNameConfirmedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<UserProfileCurrencyWasUpdatedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<ViewBackButtonActivationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualCommandCompleteSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualCommandStartSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualNotificationSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualPlaybackCommandEndedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualTileSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualUnitSelectedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<VisualUnitTileActionSignal>().ToSingleton().CrossContext();
		}

		/// <summary>
		/// Every signal command-bound in this method, except StartSignal and
		/// SendAppLoadAnalyticsSignal, is among the shared signals. Those two are not, so the
		/// command binder makes each a singleton local to this context.
		/// </summary>
		private void BindCommands()
		{
			// In sequence: each start command runs once the one before it is released, down to the
			// login; the login's success goes on below.
			commandBinder.Bind<StartSignal>()
				.To<StartAppCommand>()
				.To<StartCoreCommand>()
				.To<StartAntiCheatToolkitCommand>()
				.To<StartCudlrCommand>()
				.To<StartHelpshiftCommand>()
				.To<StartTenjinCommand>()
				.To<StartTapdaqCommand>()
				.To<StartFBCommand>()
				.To<StartUpsightCommand>()
				.To<StartMainServicesCommand>()
				.To<LoadLogoCommand>()
				.To<DownloadObbCommand>()
				.To<LoadManifestsCommand>()
				.To<LoadConfigDataCommand>()
				.To<LoadGameIntroCommand>()
				.To<LoadDataManifestCommand>()
				.To<LoadLocalizationDataCommand>()
				.To<LoadPrimaryGameDataCommand>()
				.To<LoadInitialBundlesCommand>()
				.To<InitGameQualitySettingsCommand>()
				.To<InitAuthCommand>()
				.InSequence();
			// In this binder, the rest of the post-login work waits for GDPRConfirmedSignal rather
			// than running on the login success itself.
			commandBinder.Bind<LoginSuccessSignal>().To<GDPRPopupCommand>();
			// In a sequence, a command that fails ends the sequence, and the commands after it do
			// not run. PostLoginCommand runs first, and LoadInitialScreenCommand runs last, after
			// LoadUISceneCommand has finished.
			commandBinder.Bind<GDPRConfirmedSignal>()
				.To<PostLoginCommand>()
				.To<LoadUserDataCommand>()
				.To<GrantUpgradeUnlockTimerItemCommand>()
				.To<LoadUISceneCommand>()
				.To<LoadInitialScreenCommand>()
				.InSequence();
			commandBinder.Bind<AssociateLoginCompleteSignal>().To<ReInitInventoryCommand>();
			// LoadInitialScreenCommand is bound to three signals here. The command is not pooled,
			// so each dispatch builds a new instance of it.
			commandBinder.Bind<ReloadInitialScreenSignal>().To<LoadInitialScreenCommand>();
			// The name screen closes once its name is confirmed, onto the screen the start would show.
			commandBinder.Bind<UserNameConfirmedSignal>().To<LoadInitialScreenCommand>();
			commandBinder.Bind<StartDelayedSignal>().To<StartDelayedCommand>();
			// Runs InitAuthCommand again without the start steps that precede it in the sequence
			// above.
			commandBinder.Bind<InitAuthSignal>().To<InitAuthCommand>();
			commandBinder.Bind<AddCoreCamerasSignal>().To<AddCoreCamerasCommand>();
			commandBinder.Bind<AddFpsSignal>().To<AddFpsCommand>();
			// The boot scene's own instance: the UI scene binds its own to the same command.
			commandBinder.Bind<SendAppLoadAnalyticsSignal>().To<SendAppLoadAnalyticsCommand>();
			// Lets LoadLocalizationDataCommand run apart from the start sequence, where it runs
			// after LoadDataManifestCommand.
			commandBinder.Bind<LoadLocalizationDataSignal>().To<LoadLocalizationDataCommand>();
			commandBinder.Bind<InitIAPSignal>().To<InitIAPCommand>();
			commandBinder.Bind<SaveUserNameItemSignal>().To<SaveUserNameItemCommand>();
			commandBinder.Bind<SendInstallInfoSignal>().To<SendInstallInfoCommand>();
			commandBinder.Bind<SendRecoveredCrashInfoSignal>().To<SendRecoveredCrashInfoCommand>();
			commandBinder.Bind<GrantUnlockAcknowledgementItemSignal>().To<GrantUnlockAcknowledgementItemCommand>();
			commandBinder.Bind<RegisterDeviceSignal>().To<RegisterDeviceCommand>();
			commandBinder.Bind<PresentNotificationsSignal>().To<PresentNotificationsCommand>();
			commandBinder.Bind<QuitAppSignal>().To<QuitAppCommand>();
			commandBinder.Bind<UITransitionSignal>().To<UITransitionCommand>();
			commandBinder.Bind<UpdateBalanceSignal>().To<UpdateBalanceCommand>();
			commandBinder.Bind<UpdateBalanceFromServerSignal>().To<UpdateBalanceFromServerCommand>();
			commandBinder.Bind<UpdateAcceleratorSignal>().To<UpdateAcceleratorCommand>();
			// Pooled: PurchaseCommand instances are kept and reused across dispatches instead of
			// being built each time. Any field such an instance sets is still set when it runs
			// again, unless the command clears it.
			commandBinder.Bind<PurchaseSignal>().To<PurchaseCommand>().Pooled();
			commandBinder.Bind<UpgradeUnitButtonClickedSignal>().To<UpgradeUnitCommand>();
			commandBinder.Bind<MatchOperationSignal>().To<MatchOperationCommand>();
			commandBinder.Bind<LoadQuickMatchSignal>().To<LoadQuickMatchCommand>();
			commandBinder.Bind<CancelMatchmakingSignal>().To<CancelMatchmakingCommand>();
			commandBinder.Bind<LoadCurrentMatchSignal>().To<LoadCurrentMatchCommand>();
			commandBinder.Bind<SendMatchLoadAnalyticsSignal>().To<SendMatchLoadAnalyticsCommand>();
			// The load-complete analytics ride on MatchSceneFullyLoadedSignal, while the load
			// start has its own SendMatchLoadAnalyticsSignal just above.
			commandBinder.Bind<MatchSceneFullyLoadedSignal>().To<SendMatchLoadCompleteAnalyticsCommand>();
			commandBinder.Bind<ShowResultsScreenSignal>().To<ShowMatchResultsScreenCommand>();
		}

		/// <summary>
		/// The services that are components live on the boot scene's root, which stays loaded.
		/// </summary>
		private void BindComponentServices()
		{
			// On an active root, AddComponent runs the new component's Awake at once, inside this
			// method. One AudioService answers both IAudioService and IAttackEffectsAudioService.
			injectionBinder.Bind<IAudioService>().Bind<IAttackEffectsAudioService>().ToValue(contextView.AddComponent<AudioService>()).CrossContext();
			injectionBinder.Bind<IAuthService>().ToValue(contextView.AddComponent<AuthService>()).CrossContext();
			// Kept in a local because the service binding and the pause-signal binding below both
			// need this same component.
			PauseDetectionService pauseDetection = contextView.AddComponent<PauseDetectionService>();
			injectionBinder.Bind<IPauseDetectionService>().ToValue(pauseDetection).CrossContext();
			// Each pause and resume of the application runs PauseApplicationCommand with the paused flag.
			injectionBinder.Bind<Signal<bool>>().ToValue(pauseDetection.pauseSignal);
			commandBinder.Bind<Signal<bool>>().To<PauseApplicationCommand>();
			// Each of these bindings hands out the single component added here, never a new
			// instance per request. The components stay on the root for as long as it lives.
			injectionBinder.Bind<IRuntimeBundleStorage>().ToValue(contextView.AddComponent<RuntimeBundleStorage>()).CrossContext();
			injectionBinder.Bind<IBundleService>().ToValue(contextView.AddComponent<BundleService>()).CrossContext();
			injectionBinder.Bind<IBundleUpdaterService>().ToValue(contextView.AddComponent<BundleUpdaterService>()).CrossContext();
			injectionBinder.Bind<IUIPrefabService>().ToValue(contextView.AddComponent<UIPrefabService>()).CrossContext();
			injectionBinder.Bind<IUnitPrefabService>().ToValue(contextView.AddComponent<UnitPrefabService>()).CrossContext();
			injectionBinder.Bind<IFxService>().ToValue(contextView.AddComponent<FxService>()).CrossContext();
			injectionBinder.Bind<IEntityUpgradeService>().ToValue(contextView.AddComponent<EntityUpgradeService>()).CrossContext();
			injectionBinder.Bind<ICurrentMatchService>().ToValue(contextView.AddComponent<CurrentMatchService>()).CrossContext();
			injectionBinder.Bind<ITapScreenService>().ToValue(contextView.AddComponent<TapScreenService>()).CrossContext();
			// The Android notification components answer both notification interfaces, with no
			// platform check made here.
			injectionBinder.Bind<ILocalNotificationService>().ToValue(contextView.AddComponent<AndroidLocalNotificationService>()).CrossContext();
			injectionBinder.Bind<IRemoteNotificationService>().ToValue(contextView.AddComponent<AndroidRemoteNotificationService>()).CrossContext();
			// Views: they register with this context, and are injected, as they wake; each one's mediator takes the
			// other, so both are bound before they wake, on the root's child that holds them.
			GameObject views = new GameObject("views");
			// A new GameObject starts active. Turning it off before adding components holds back
			// their Awake, which Unity runs only once the object becomes active.
			views.SetActive(false);
			// Parented under the context view, so the views find this context among their parents
			// when they wake. The child also stays on the root, which stays loaded.
			views.transform.SetParent(contextView.transform);
			// Both value bindings are registered while the object is still inactive, so neither
			// component has woken yet.
			injectionBinder.Bind<IMessageService>().ToValue(views.AddComponent<UIMessageService>()).CrossContext();
			injectionBinder.Bind<IBadgesService>().ToValue(views.AddComponent<UIBadgesService>()).CrossContext();
			// Only after both bindings: turning the object on any earlier would wake
			// UIMessageService before IBadgesService was bound.
			views.SetActive(true);
		}
	}
}
