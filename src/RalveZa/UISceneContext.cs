/*
 * Sets up the Strange MVCS context for the menu, garage and UI scene. addCoreComponents swaps the
 * command binder for a singleton SignalCommandBinder. mapBindings then registers services,
 * view-to-mediator pairs, this context's injection binder and view under shared names, singleton
 * signals, and signal-to-command bindings. Launch dispatches StartSignal, which loads garage
 * assets and then starts the UI scene. OnRemove dispatches ContextRemovedSignal with this context
 * once base removal is done.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa
{
	public class UISceneContext : MVCSContext
	{

		/// <summary>
		/// Leaves the context without a view; UISceneRoot uses the overload below, which passes its
		/// MonoBehaviour and the auto-startup flag to the base context.
		/// </summary>
		public UISceneContext()
		{
		}

        /// <summary>
        /// The view is the root MonoBehaviour; autoStartup is forwarded unchanged to the base
        /// MVCSContext.
        /// </summary>
        public UISceneContext(MonoBehaviour view, bool autoStartup) : base (view, autoStartup)
        {
        }

        //Unbind the default EventCommandBinder and rebind the SignalCommandBinder
        protected override void addCoreComponents()
        {
            // The base call must run first so the default ICommandBinder binding exists before it
            // is unbound.
            base.addCoreComponents();
            // Unbinding first leaves ICommandBinder with only the new binding.
            injectionBinder.Unbind<ICommandBinder>();
            // ToSingleton makes every injection of ICommandBinder share one binder. This is the
            // plain SignalCommandBinder, not MonoBehaviourSignalCommandBinder, so commands in this
            // context are built by the base binder rather than added as components.
            injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
        }

        //Override of Context's Launch() method
        //Launch() is where you are meant to extend the framework.
        //NOTE: Do not do any bindings or instantiation in the context constructor.
        //      It will not work properly: for example the put() method of the commandBinder
        //      has not been established yet. It will work for methods called independently,
        //      but not for methods that rely on an establisged framework.
        public override void Launch()
        {
            //Always call base.Launch() first.
            base.Launch();

            //Wake up the Start Signal. This won't happen until Start() has been called.
            var signal = injectionBinder.GetInstance<StartSignal>();
            // StartSignal is bound near the end of mapBindings to LoadGarageAssetsCommand followed
            // by StartUISceneCommand in sequence, so this dispatch begins garage asset loading and
            // only afterwards starts the UI scene.
            signal.Dispatch();
        }

        protected override void mapBindings()
        {
            // The shared main-context bindings are applied first, before any of this scene's own
            // bindings below.
            var mainContextBinder = new MainContextBinder(this);
            mainContextBinder.Bind();

            // The context view is used only to bind the GameObject under the UI_CONTEXT_VIEW name
            // further down.
            GameObject container = (GameObject)(contextView);

            // There is no ToSingleton here, so each injection of IUnitTraitService gets its own
            // UnitTraitService.
            injectionBinder.Bind<IUnitTraitService>().To<UnitTraitService>();

            // Each pair tells the mediation binder which mediator to create and attach when a view
            // of that type registers with this context. A view type missing from this list gets no
            // mediator.
            mediationBinder.Bind<UISceneView>().To<UISceneMediator>();
            mediationBinder.Bind<AchievementsProfileView>().To<AchievementsProfileMediator>();
            mediationBinder.Bind<LevelUpView>().To<LevelUpMediator>();
            mediationBinder.Bind<TierProgressionView>().To<TierProgressionMediator>();
            mediationBinder.Bind<ProgressionAchievementInfoView>().To<ProgressionAchievementInfoMediator>();
            mediationBinder.Bind<RewardReceiveView>().To<RewardReceiveMediator>();
            mediationBinder.Bind<MessagePortalView>().To<MessagePortalMediator>();
            mediationBinder.Bind<LeaderboardView>().To<LeaderboardMediator>();
            mediationBinder.Bind<DailyLoginRewardView>().To<DailyLoginRewardMediator>();
            mediationBinder.Bind<DailyLoginRewardButtonView>().To<DailyLoginRewardButtonMediator>();
            mediationBinder.Bind<LeaderboardButtonView>().To<LeaderboardButtonMediator>();
            mediationBinder.Bind<TournamentButtonView>().To<TournamentButtonMediator>();
            mediationBinder.Bind<HQMenuView>().To<HQMenuMediator>();
            mediationBinder.Bind<MessageInboxView>().To<MessageInboxMediator>();
            mediationBinder.Bind<BattleButtonStateView>().To<BattleButtonStateMediator>();
            mediationBinder.Bind<BootCampButtonView>().To<BootCampButtonMediator>();
            mediationBinder.Bind<RandomMissionButtonView>().To<RandomMissionButtonMediator>();
            mediationBinder.Bind<PracticeMatchView>().To<PracticeMatchMediator>();
            mediationBinder.Bind<PuzzleMatchView>().To<PuzzleMatchMediator>();
            mediationBinder.Bind<CustomizeMenuView>().To<CustomizeMenuMediator>();
            mediationBinder.Bind<DailyQuestsPanelView>().To<DailyQuestsPanelMediator>();
            mediationBinder.Bind<ChecklistQuestView>().To<ChecklistQuestMediator>();
            mediationBinder.Bind<QuestPanelSelectorView>().To<QuestPanelSelectorMediator>();
            mediationBinder.Bind<MissionListPanelView>().To<MissionListPanelMediator>();
            mediationBinder.Bind<GameSettingsView>().To<GameSettingsMediator>();
            mediationBinder.Bind<MatchGraphicsSettingsView>().To<MatchGraphicsSettingsMediator>();
            mediationBinder.Bind<LanguageSettingsView>().To<LanguageSettingsMediator>();
            mediationBinder.Bind<CampaignMapSceneView>().To<CampaignMapSceneMediator>();
            mediationBinder.Bind<GarageSceneView>().To<GarageSceneMediator>();
            mediationBinder.Bind<GarageSceneInputView>().To<GarageSceneInputMediator>();
            mediationBinder.Bind<GarageInteractiveCameraControllerView>().To<GarageInteractiveCameraControllerMediator>();
            mediationBinder.Bind<CreateUserNameView>().To<CreateUserNameMediator>();
            mediationBinder.Bind<FtueMenuView>().To<FtueMenuMediator>();
            mediationBinder.Bind<FtueIntroView>().To<FtueIntroMediator>();
            mediationBinder.Bind<FacebookButtonView>().To<FacebookButtonMediator>();
            mediationBinder.Bind<RadioButtonContainerView>().To<RadioButtonContainerMediator>();
            mediationBinder.Bind<DeepLinkButtonView>().To<DeepLinkButtonMediator>();
            mediationBinder.Bind<UrlButtonView>().To<UrlButtonMediator>();
            mediationBinder.Bind<GachaItemRevealView>().To<GachaItemRevealMediator>();
            mediationBinder.Bind<GachaButtonView>().To<GachaButtonMediator>();
            mediationBinder.Bind<GachaDailyQuestView>().To<GachaDailyQuestMediator>();
            mediationBinder.Bind<GachaCardRevealView>().To<GachaCardRevealMediator>();
            mediationBinder.Bind<GachaCardReveal2DView>().To<GachaCardReveal2DMediator>();
            mediationBinder.Bind<SubscriptionIAPView>().To<SubscriptionIAPMediator>();
            mediationBinder.Bind<CurrentSensoView>().To<CurrentSensoMediator>();
            mediationBinder.Bind<SensoDeckCollectionView>().To<SensoDeckCollectionMediator>();
            mediationBinder.Bind<LoadingScreenView>().To<LoadingScreenMediator>();
            mediationBinder.Bind<ActivateBasedOnKeycardView>().To<ActivateBasedOnKeycardMediator>();
            mediationBinder.Bind<LoginCalendarView>().To<LoginCalendarMediator>();            
            mediationBinder.Bind<LeaderboardSeasonRewardsView>().To<LeaderboardSeasonRewardsMediator>();			
			mediationBinder.Bind<ShopMenuView>().To<ShopMenuMediator>();
            mediationBinder.Bind<ShopItemButtonView>().To<ShopItemButtonMediator>();
            mediationBinder.Bind<BattleListView>().To<BattleListMediator>();
            mediationBinder.Bind<BattlesMenuView>().To<BattlesMenuMediator>();
            mediationBinder.Bind<QuickMatchButtonView>().To<QuickMatchButtonMediator>();
            mediationBinder.Bind<MatchMakerButtonView>().To<MatchMakerButtonMediator>();
            mediationBinder.Bind<RematchButtonView>().To<RematchButtonMediator>();
            mediationBinder.Bind<CreateBattleButtonView>().To<CreateBattleButtonMediator>();
            mediationBinder.Bind<CampaignView>().To<CampaignMediator>();
            mediationBinder.Bind<NotificationWindowView>().To<NotificationWindowMediator>();
            mediationBinder.Bind<MatchInviteNotificationView>().To<MatchInviteNotificationMediator>();
            mediationBinder.Bind<FriendsListView>().To<FriendsListMediator>();
            mediationBinder.Bind<MapListView>().To<MapListMediator>();
            mediationBinder.Bind<BattleCreationView>().To<BattleCreationMediator>();
			mediationBinder.Bind<UnitGarageSceneView>().To<UnitGarageSceneMediator>();
            mediationBinder.Bind<UnitCustomizationMenuView>().To<UnitCustomizationMenuMediator>();
            mediationBinder.Bind<UnitCustomizationTurntableInputView>().To<UnitCustomizationTurntableInputMediator>();
            mediationBinder.Bind<UpgradeUnitButtonView>().To<UpgradeUnitButtonMediator>();
            mediationBinder.Bind<RecruitUnitButtonView>().To<RecruitUnitButtonMediator>();
            mediationBinder.Bind<EquipUnitButtonView>().To<EquipUnitButtonMediator>();
            mediationBinder.Bind<CustomizeUnitButtonView>().To<CustomizeUnitButtonMediator>();
            mediationBinder.Bind<TryUnitButtonView>().To<TryUnitButtonMediator>();
            mediationBinder.Bind<InfoBarView>().To<InfoBarMediator>();
            mediationBinder.Bind<BackButtonView>().To<BackButtonMediator>();
            mediationBinder.Bind<InfoBarPlayerProfileView>().To<InfoBarPlayerProfileMediator>();
            mediationBinder.Bind<PlayerProfileDetailView>().To<PlayerProfileDetailMediator>();
            mediationBinder.Bind<InfoBarCurrencyView>().To<InfoBarCurrencyMediator>();
            mediationBinder.Bind<NavBarStateView>().To<NavBarStateMediator>();
            mediationBinder.Bind<ShopButtonView>().To<ShopButtonMediator>();
            mediationBinder.Bind<BoostTimerView>().To<BoostTimerMediator>();
            mediationBinder.Bind<FeatureLockView>().To<FeatureLockMediator>();
            mediationBinder.Bind<CampaignWorldMapView>().To<CampaignWorldMapMediator>();
            mediationBinder.Bind<CampaignMissionNodeView>().To<CampaignMissionNodeMediator>();
            mediationBinder.Bind<CampaignSectorMapView>().To<CampaignSectorMapMediator>();
            mediationBinder.Bind<MatchmakerView>().To<MatchmakerMediator>();
            mediationBinder.Bind<MatchLoadoutView>().To<MatchLoadoutMediator>();
            mediationBinder.Bind<MatchStartView>().To<MatchStartMediator>();
            mediationBinder.Bind<UIBadgeConfigView>().To<UIBadgeConfigMediator>();
            mediationBinder.Bind<TierProgressionButtonView>().To<TierProgressionButtonMediator>();
            mediationBinder.Bind<TierMissionButtonView>().To<TierMissionButtonMediator>();
            mediationBinder.Bind<ToolTipView>().To<ToolTipMediator>();
            mediationBinder.Bind<UnitCollectionManagementView>().To<UnitCollectionManagementMediator>();
            mediationBinder.Bind<UnitCollectionView>().To<UnitCollectionMediator>();
            mediationBinder.Bind<UnitCollectionUpgradeWindowView>().To<UnitCollectionUpgradeWindowMediator>();
            mediationBinder.Bind<UnitMoreInfoView>().To<UnitMoreInfoMediator>();
            mediationBinder.Bind<UnitMoreInfoHandlerView>().To<UnitMoreInfoHandlerMediator>();
            mediationBinder.Bind<SpotlightOverlayView>().To<SpotlightOverlayMediator>();

            // The same injection binder is bound under three names. Code that asks by name for the
            // UI binder, the game scene binder or the state machine binder therefore receives this
            // context's binder and can inject across contexts.
            injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.UI_INJECTION_BINDER).ToSingleton();
            injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(GameSceneInjection.INJECTION_BINDER).ToSingleton();
            // Binding by value creates no new binder; all three names point at the injectionBinder
            // already running this context.
            injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(StateMachineInjection.INJECTION_BINDER).ToSingleton();
            // Other contexts can fetch this scene's root GameObject by the UI_CONTEXT_VIEW name.
            injectionBinder.Bind<GameObject>().ToValue(container).ToName(GameSceneInjection.UI_CONTEXT_VIEW).ToSingleton();

            // Services re-established on every Battle
            injectionBinder.Bind<IMatchPlayers>().To<MatchPlayers>().ToSingleton();

            // Signals bound ToSingleton share one instance per type, so an injected class that
            // dispatches a signal and an injected class that listens to it work on the same
            // object.
            injectionBinder.Bind<GoFromLoadingSignal>().ToSingleton();
            injectionBinder.Bind<ShowMatchesSignal>().ToSingleton();
            injectionBinder.Bind<CustomMatchSelectedSignal>().ToSingleton();
            injectionBinder.Bind<PvpPlayerConfigSignal>().ToSingleton();
            injectionBinder.Bind<GarageSceneOnDragStartSignal>().ToSingleton();
            injectionBinder.Bind<GarageSceneOnDragSignal>().ToSingleton();
            injectionBinder.Bind<GarageSceneOnDragEndedSignal>().ToSingleton();
            injectionBinder.Bind<RefreshShopSignal>().ToSingleton();
            injectionBinder.Bind<PreviewUnitUpgradeButtonClickedSignal>().ToSingleton();
            injectionBinder.Bind<UnitSlotClickedSignal>().ToSingleton();
            injectionBinder.Bind<HudMatchSettingsDisabledSignal>().ToSingleton();
            injectionBinder.Bind<PuzzleStartedSignal>().ToSingleton();
            injectionBinder.Bind<UnitInventoryUnitClickedSignal>().ToSingleton();
            injectionBinder.Bind<UnitCollectionRoadmapViewClickedSignal>().ToSingleton();
            injectionBinder.Bind<TierButtonClickedSignal>().ToSingleton();

			// InSequence runs the commands one after another. Dispatching StartSignal creates
			// LoadGarageAssetsCommand, and only when it is released does the binder create
			// StartUISceneCommand with the same signal data. If the first command fails and the
			// binder stops the sequence, the second never runs.
			commandBinder.Bind<StartSignal>().To<LoadGarageAssetsCommand>().To<StartUISceneCommand>().InSequence();
			// Same sequencing: ManifestsReloadedCommand runs only after LoadManifestsCommand
			// completes.
			commandBinder.Bind<ReloadManifestsSignal>().To<LoadManifestsCommand>().To<ManifestsReloadedCommand>().InSequence();
			// These bindings map each signal to one command that runs on every dispatch.
			commandBinder.Bind<LoadSceneSignal>().To<LoadSceneCommand>();
			commandBinder.Bind<LoadSceneAdditiveSignal>().To<LoadSceneAdditiveCommand>();
            commandBinder.Bind<UpdateExperienceVisualSignal>().To<UpdateExperienceVisualCommand>();
			commandBinder.Bind<ExitMatchSignal>().To<ExitMatchCommand>();
			commandBinder.Bind<CSSignal>().To<SendCustomerSupportCommand>();
			// Back button clicks go to a command rather than a view, so any code dispatching
			// BackButtonClickedSignal gets the same handling.
			commandBinder.Bind<BackButtonClickedSignal>().To<BackButtonClickedCommand>();
			commandBinder.Bind<RematchMatchSignal>().To<RematchMatchCommand>();
			commandBinder.Bind<CreateMatchSignal>().To<CreateMatchCommand>();
			// Pooled lets the binder reuse command instances between dispatches instead of
			// creating a new one each time, so such commands must not rely on fields starting from
			// fresh defaults.
			commandBinder.Bind<AcknowledgeMatchSignal>().To<AcknowledgeMatchCommand>().Pooled();
			commandBinder.Bind<LoginSignal>().To<LoginCommand>();
			commandBinder.Bind<LogoutSignal>().To<LogoutCommand>();
            commandBinder.Bind<QuitRequestSignal>().To<QuitRequestCommand>();
            commandBinder.Bind<SendAppLoadAnalyticsSignal>().To<SendAppLoadAnalyticsCommand>();
			commandBinder.Bind<GarageToggleSceneVisibilitySignal>().To<ToggleGarageVisibilityCommand>();
			commandBinder.Bind<RecruitUnitButtonClickedSignal>().To<RecruitUnitCommand>();
			commandBinder.Bind<EquipUnitButtonClickedSignal>().To<EquipUnitCommand>();
            commandBinder.Bind<CustomizeUnitSignal>().To<CustomizeUnitCommand>();
			commandBinder.Bind<DeepLinkSignal>().To<DeepLinkCommand>();
			commandBinder.Bind<GarageLoadSensoSignal>().To<GarageLoadSensoCommand>();
			commandBinder.Bind<ShowRewardScreenSignal>().To<ShowRewardScreenCommand>();
			// From here on most show-screen commands are pooled in the same way.
			commandBinder.Bind<ShowMultiplayerBattleSignal>().To<ShowMultiplayerBattleCommand>().Pooled();
            commandBinder.Bind<ShowCustomizeSignal>().To<ShowCustomizeCommand>().Pooled();
            commandBinder.Bind<CampaignNodeSelectedSignal>().To<CampaignNodeSelectedCommand>().Pooled();
            // EnterCampaignMatchCommand is not pooled, unlike the node selection just above it, so
            // each dispatch builds a new command.
            commandBinder.Bind<EnterCampaignMatchSignal>().To<EnterCampaignMatchCommand>();
			commandBinder.Bind<ShowGachaOpenSignal>().To<ShowGachaOpenCommand>().Pooled();
			commandBinder.Bind<ShowGachaCardRevealSignal>().To<ShowGachaCardRevealCommand>().Pooled();
            commandBinder.Bind<ShowShopSignal>().To<ShowShopCommand>().Pooled();
            commandBinder.Bind<ShowPuzzleMatchSignal>().To<ShowPuzzleMatchCommand>().Pooled();
            commandBinder.Bind<ShowSuperPowersSetupSignal>().To<ShowSuperPowersSetupCommand>().Pooled();
            commandBinder.Bind<ShowHomeSignal>().To<ShowHomeCommand>().Pooled();
            // Confirmation dialogs are pooled too; like the other show commands, an instance may
            // be handed out again after release.
            commandBinder.Bind<ShowConfirmDialogSignal>().To<ShowConfirmDialogCommand>().Pooled();
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // Base removal runs first; the signal then carries this context so listeners can tell
            // which context was removed.
            var signal = injectionBinder.GetInstance<ContextRemovedSignal>();
            signal.Dispatch(this);
        }
	}
}
