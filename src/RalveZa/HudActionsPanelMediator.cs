/*
 * Runs the match HUD's action panel: a factory bar of unit and super-power buttons built from the
 * local player's deck, plus the unit-action buttons the view fills in. Signal handlers registered
 * in RegisterListeners feed a shared buttons list, which is rebuilt a frame after the factory is
 * populated and then re-synced on turn changes, funds changes, deployments and executed
 * super-power commands. Every click from either radio container goes through
 * OnActionButtonSelected, which records timeLastPressed so that resets arriving within 0.2 s are
 * ignored. isPopulated and closeCoroutine together make a hide request wait 0.05 s, so a show
 * arriving in that window cancels the close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
	public class HudActionsPanelMediator : ListenerMediator
	{
		/// <summary>
		/// Factory buttons currently shown; replaced with a new list each time
		/// PopulateFactoryActions runs, so loops started earlier keep iterating the old list.
		/// </summary>
		private List<BaseRadioButtonView> buttons = new List<BaseRadioButtonView>();
		/// <summary>
		/// Cleared by CloseDelayedCoroutine and set again by any show, which is how a pending close
		/// learns it was overtaken.
		/// </summary>
		private bool isPopulated;
		/// <summary>
		/// Makes PopulateCards a one-shot per mediator instance; later turns only re-sync the
		/// existing buttons.
		/// </summary>
		private bool factoryPopulated;
		/// <summary>
		/// Non-null while a delayed close is pending, so repeated hide signals start at most one
		/// close.
		/// </summary>
		private Coroutine closeCoroutine;
		/// <summary>
		/// Time.time of the last button press; compared against DELAY_FORM_PRESS_TO_CLEAR in
		/// ResetButtons and OnSuperCancelled.
		/// </summary>
		private float timeLastPressed;
		private const float DELAY_FORM_PRESS_TO_CLEAR = 0.2f;
		/// <summary>
		/// When true, visibility requests that don't toggle the lock, and the automatic
		/// presentation at turn start, leave the factory panel as it is.
		/// </summary>
		private bool panelLocked;

		#region injects

		[Inject]
		public HudActionsPanelView view { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLibrary{ get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public SuperPowerActivateIndicatorSignal superPowerActivateIndicatorSignal { get; set; }

		[Inject]
		public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }

		[Inject]
		public ShowFactoryActionsSignal showFactoryActionsSignal { get; set; }

		[Inject]
		public HideFactoryActionsSignal hideFactoryActionsSignal { get; set; }

		[Inject]
		public SetFactoryEnemyTurnSignal setFactoryEnemyTurnSignal { get; set; }

		[Inject]
		public FactoryButtonSelectedSignal factoryButtonSelectedSignal { get; set; }

		[Inject]
		public ShowUnitActionsSignal showUnitActionsSignal { get; set; }

		[Inject]
		public ShowUnitTraitsSignal showUnitTraitsSignal { get; set; }

		[Inject]
		public HideUnitActionsSignal hideUnitActionsSignal { get; set; }

		[Inject]
		public SetFactoryActionVisibilitySignal setFactoryActionVisibilitySignal{ get; set; }

		[Inject]
		public UnitActionSelectedSignal actionSelectedSignal{ get; set; }

		[Inject]
		public SetHighlightUnitActionSignal setHighlightUnitActionSignal { get; set; }

		[Inject]
		public ShowInfoUnitActionSignal showInfoUnitActionSignal { get; set; }

		[Inject]
		public DeselectFactoryActions deselectFactoryActions { get; set; }

		[Inject]
		public ISuperPowersService superPowersService { get; set; }

		[Inject]
		public IUnitTraitService unitTraitService { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public IRarityColorService rarityColorService { get; set; }

		[Inject]
		public ShowUnitInfoSignal showUnitInfoSignal { get; set; }

		[Inject]
		public ShowSuperPowerInfoSignal showSuperPowerInfoSignal { get; set; }

		[Inject]
		public SuperPowerActivatedSignal superPowerActivatedSignal{ get; set; }

		[Inject]
		public UnitDeployedInfoSignal unitDeployedInfoSignal { get; set; }

		[Inject]
		public IUnitModelFactory unitModelFactory { get; set; }

		[Inject]
		public SetPlayerControlsVisibilitySignal setPlayerControlsVisibilitySignal { get; set; }

		[Inject]
		public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

		[Inject]
		public TileSelectedSignal tileSelectedSignal { get; set; }

		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		[Inject]
		public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

		[Inject]
		public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

		[Inject]
		public HudPreviewPlayerFundsSignal previewPlayerFundsSignal { get; set; }

		[Inject]
		public VisualCommandCompleteSignal commandExecutedSignal { get; set; }

		[Inject]
		public UnitActionSystemController blackboard { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set; }
		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public HudTileSelectedHackSetSignal hudTileSelectedHackSetSignal { get; set; }

		[Inject]
		public UnitActionSystemController unitActionSystemController { get; set; }


		#endregion

		/// <summary>
		/// When the match has no deck, this returns before the base registration, so none of this
		/// mediator's signals are listened to.
		/// </summary>
		protected override void RegisterListeners()
		{
			if (currentMatchService.HasNoDeck())
			{
				return;
			}

			base.RegisterListeners();

			
			setFactoryActionVisibilitySignal.AddListener(OnSetFactoryActionsVisibility);
			
			showFactoryActionsSignal.AddListener(OnShowFactoryActions);
			hideFactoryActionsSignal.AddListener(OnHideFactoryActions);

			showUnitActionsSignal.AddListener(OnShowUnitActions);
			hideUnitActionsSignal.AddListener(OnHideUnitActions);

			setHighlightUnitActionSignal.AddListener(OnHighlightUnitAction);
			showInfoUnitActionSignal.AddListener(OnShowInfoUnitAction);

			superPowerDeactivateIndicatorSignal.AddListener(OnSuperCancelled);

			setFactoryEnemyTurnSignal.AddListener(SetButtonsToEnemyTurnState);

			unitDeployedInfoSignal.AddListener(OnUnitDeployed);

			// The player-funds, new-turn, deselect and command-complete signals go through the
			// base RegisterListener helper; the others are added to their signals directly.
			RegisterListener<PlayerStateModel, int, int>(updatePlayerFundsSignal, OnPlayerFundsUpdated);

			RegisterListener(startNewTurnSequenceCompleteSignal, OnNewTurnStarted);

			RegisterListener<bool>(deselectFactoryActions, ResetButtons);

			RegisterListener<IPlayerCommand>(commandExecutedSignal, OnCommandExecuted);
		}

		/// <summary>
		/// Same no-deck guard as RegisterListeners: without a deck, neither container gets a click
		/// handler and the factory bar never shows.
		/// </summary>
		protected override void OnConfigReady()
		{
			if(currentMatchService.HasNoDeck())
			{
				return;
			}

			base.OnConfigReady();

			// Unit-action buttons and factory buttons share one handler, which tells them apart by
			// the button's concrete type.
			view.radioButtonContainer.OnButtonChanged = OnActionButtonSelected;
			view.factoryRadioButtonContainer.OnButtonChanged = OnActionButtonSelected;

			StartCoroutine(ShowFactoryBarWhenReady());
		}

		/// <summary>
		/// Polls once per frame until the local player and its id exist, because OnNewTurnStarted
		/// and PopulateCards index settings by that id.
		/// </summary>
		IEnumerator ShowFactoryBarWhenReady()
		{
			while (matchPlayers == null || matchPlayers.localPlayer == null || matchPlayers.localPlayer.id == null)
			{
				yield return null;
			}

			// FTUE matches skip this first presentation and rely on the regular new-turn signal
			// instead.
			if(!currentMatchService.IsFtueMatch())
			{
				OnNewTurnStarted();
			}
		}

		/// <summary>
		/// Clears the selected state of every factory and super button. Example: a press at
		/// Time.time 10.00 followed by a reset at 10.15 gives 0.15 &lt; 0.2, so the reset is
		/// dropped and the new selection survives.
		/// </summary>
		private void ResetButtons(bool isNewTurn)
		{
			if ((Time.time - timeLastPressed) < DELAY_FORM_PRESS_TO_CLEAR)
			{
				return;
			}

			// The funds refresh runs for every non-turn-start reset, and at turn start unless
			// currentTurn is 0. Its start and end are both the current funds, and through
			// OnPlayerFundsUpdated it recomputes each button's cost availability.
			if (!isNewTurn || currentMatchService.currentMatch.state.currentTurn != 0)
			{
				updatePlayerFundsSignal.Dispatch(matchPlayers.localPlayer, matchPlayers.localPlayer.funds, matchPlayers.localPlayer.funds);
			}

			foreach (BaseRadioButtonView button in buttons)
			{
				HudFactoryActionButtonView factoryButtonView = button.gameObject.GetComponent<HudFactoryActionButtonView>();
				if (factoryButtonView != null)
				{
					factoryButtonView.baseButton.SetButtonSelected(false);
				}

				HudSuperPowerActionButtonView superButtonView = button.gameObject.GetComponent<HudSuperPowerActionButtonView>();
				if (superButtonView != null)
				{
					superButtonView.baseButton.SetButtonSelected(false);
				}
			}
		}

		/// <summary>
		/// Runs as a coroutine so the buttons change state one after another rather than all at
		/// once.
		/// </summary>
		private void SetButtonsToEnemyTurnState(bool enemyTurnActive)
		{
			StartCoroutine(SetButtonsToEnemyTurnStateCoroutine(enemyTurnActive));
		}

		/// <summary>
		/// Fades the funds bar, then for each button toggles its selection scaler and enemy-turn
		/// look, waiting view.delayBetweenButtonStateChanges after each. With a 0.1 s delay and
		/// five buttons, the fifth changes 0.4 s after the first.
		/// </summary>
		private IEnumerator SetButtonsToEnemyTurnStateCoroutine(bool enemyTurnActive)
		{
			view.fundsBarFadeTweener.Play(enemyTurnActive);

			foreach (BaseRadioButtonView button in buttons)
			{
				ButtonSelectedScalerView scaler = button.gameObject.GetComponent<ButtonSelectedScalerView>();
				if (scaler != null)
				{
					scaler.enabled = !enemyTurnActive;
				}

				HudFactoryActionButtonView factoryButtonView = button.gameObject.GetComponent<HudFactoryActionButtonView>();
				if (factoryButtonView != null)
				{
					// Used markers are cleared only when the enemy turn ends, so a button spent
					// this turn stays marked while the enemy plays.
					if(!enemyTurnActive)
					{
						factoryButtonView.SetUsed(false);
					}
					factoryButtonView.SetEnemyTurnState(enemyTurnActive, matchPlayers.localPlayer.funds);
				}

				HudSuperPowerActionButtonView superButtonView = button.gameObject.GetComponent<HudSuperPowerActionButtonView>();
				if (superButtonView != null)
				{
					if(!enemyTurnActive)
					{
						superButtonView.SetAsUsedUp(false);
					}
					superButtonView.SetEnemyTurnState(enemyTurnActive, matchPlayers.localPlayer.funds);
				}

				yield return new WaitForSeconds(view.delayBetweenButtonStateChanges);
			}
		}

		/// <summary>
		/// Funds changes of other players are ignored. Only the end value is used, so a dispatch
		/// with start == end still re-evaluates affordability.
		/// </summary>
		private void OnPlayerFundsUpdated(PlayerStateModel player, int start, int end)
		{
			if (player.id != matchPlayers.localPlayer.id)
			{
				return;
			}

			foreach (BaseRadioButtonView button in buttons)
			{
				HudFactoryActionButtonView factoryButtonView = button.gameObject.GetComponent<HudFactoryActionButtonView>();
				if (factoryButtonView != null)
				{
					factoryButtonView.UpdateCostAvailability(end);
				}

				HudSuperPowerActionButtonView superButtonView = button.gameObject.GetComponent<HudSuperPowerActionButtonView>();
				if (superButtonView != null)
				{
					superButtonView.UpdateCostAvailability(end);
				}
			}
		}

		/// <summary>
		/// Builds one UnitModel per deck class that has an entry in unitClassIdToUnitDataRefs;
		/// classes without an entry get no button. Super ids are passed through unchanged.
		/// </summary>
		private void PopulateCards()
		{
			if(factoryPopulated)
			{
				return;
			}
			List<UnitModel> units = new List<UnitModel>();

			MatchModel match = currentMatchService.currentMatch;

			UnitDeckVO deck = match.settings.playerMatchSettings[matchPlayers.localPlayer.id].unitDeck;
			Dictionary<string, string> unitClassIdToUnitDataRefs = match.settings.playerMatchSettings[matchPlayers.localPlayer.id].unitClassIdToUnitDataRefs;

			foreach (string unitClass in deck.unitClasses)
			{
				string unitDataRef;
				bool stringWasFound = unitClassIdToUnitDataRefs.TryGetValue(unitClass, out unitDataRef);

				if(stringWasFound)
				{
					UnitModel unit = unitModelFactory.CreateUnitModel(unitDataRef, -1);
					units.Add(unit);
				}
			}

			OnShowFactoryActions(units, deck.supers);
			// Set after OnShowFactoryActions has started its coroutine, so the button list itself
			// is only filled on a later frame.
			factoryPopulated = true;
		}

		/// <summary>
		/// Casts every button directly to HudFactoryActionButtonView instead of looking up the
		/// component as the other loops do.
		/// </summary>
		private void UnblockButtons()
		{
			foreach (BaseRadioButtonView button in buttons)
			{
				HudFactoryActionButtonView factoryButtonView = (HudFactoryActionButtonView)button;
				factoryButtonView.SetBlocked(false);
			}
		}

		/// <summary>
		/// Each turn start resets selections (subject to the 0.2 s press guard), populates the
		/// factory once, presents it unless locked, and re-syncs button state when the turn belongs
		/// to the local player.
		/// </summary>
		private void OnNewTurnStarted()
		{
			ResetButtons(true);

			// On the first call PopulateFactoryActions waits a frame before replacing buttons, so
			// the loop below still sees the earlier list.
			PopulateCards();

			if(!panelLocked)
			{
				view.factoryPresentable.PresentView();
			}

			PlayerStateModel currentState = currentMatchService.currentMatch.state.currentPlayerState;
			bool isLocalPlayer = (currentState.id == matchPlayers.localPlayer.id);

			if (isLocalPlayer)
			{
				foreach (BaseRadioButtonView button in buttons)
				{
					HudFactoryActionButtonView factoryButtonView = button.gameObject.GetComponent<HudFactoryActionButtonView>();

					if (factoryButtonView != null)
					{
						// A unit counts as used when its class is in the player's usedUnits for
						// this turn; supers are checked against usedSuperPowers by entity id.
						bool isAlreadyUsed = currentState.usedUnits.Contains(factoryButtonView.associatedUnit.unitClass);
						factoryButtonView.SetUsed(isAlreadyUsed);
						factoryButtonView.ForceEnemyTurnState(false);
						factoryButtonView.UpdateCostAvailability(currentState.funds);
					}

					HudSuperPowerActionButtonView superButtonView = button.gameObject.GetComponent<HudSuperPowerActionButtonView>();
					if (superButtonView != null)
					{
						bool isAlreadyUsed = currentState.usedSuperPowers.Contains(superButtonView.associatedUpgrade.entityId);
						superButtonView.SetAsUsedUp(isAlreadyUsed);					
						superButtonView.ForceEnemyTurnState(false);
						superButtonView.UpdateCostAvailability(currentState.funds);
					}
				}
			}
		}

		/// <summary>
		/// Only super-power commands matter here. The super button whose upgrade entity id equals
		/// the command's superPowerComponentId is marked used up; other commands change nothing.
		/// </summary>
		void OnCommandExecuted(IPlayerCommand playerCommand)
		{
			bool isSuperUse = playerCommand is BaseSuperPowerPlayerCommand;
			if(isSuperUse)
			{
				BaseSuperPowerPlayerCommand sup = playerCommand as BaseSuperPowerPlayerCommand;
				foreach (BaseRadioButtonView button in buttons)
				{
					HudSuperPowerActionButtonView superButtonView = button.gameObject.GetComponent<HudSuperPowerActionButtonView>();

					if (superButtonView != null)
					{
						if(sup.superPowerComponentId == superButtonView.associatedUpgrade.entityId)
						{
							superButtonView.SetAsUsedUp(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Matches deployed units by their default skin id. Echo units never mark their factory
		/// button as used.
		/// </summary>
		void OnUnitDeployed(string skinId)
		{
			foreach (BaseRadioButtonView button in buttons)
			{
				HudFactoryActionButtonView factoryButtonView = button.gameObject.GetComponent<HudFactoryActionButtonView>();
				if (factoryButtonView != null)
				{
					if(skinId == factoryButtonView.associatedUnit.UnitVo.defaultSkinId && !factoryButtonView.associatedUnit.echo){
						factoryButtonView.SetUsed(true);
					}
				}
			}
		}

	    /// <summary>
	    /// Plays nothing when the service has no audio info for the key.
	    /// </summary>
	    private void PlayAudio(string audioKey)
	    {
	        var audioVo = audioService.GetAudioInfo(audioKey);
	        if (audioVo != null)
	        {
	            audioService.PlayFX(audioVo, audioVo.volume, false);
	        }
	    }


		/// <summary>
		/// Lock cases: unlocked plus toggle and visible shows the panel and locks. Locked plus
		/// toggle and visible shows it and unlocks. Locked plus toggle and hidden only unlocks.
		/// Locked without toggle changes nothing.
		/// </summary>
		void OnSetFactoryActionsVisibility(bool visible, bool animated, bool toggleLock)
		{
			if(!panelLocked)
			{
				view.factoryPresentable.SetVisible(visible, animated);
			}

			if(toggleLock)
			{
				if(visible && panelLocked)
				{
				view.factoryPresentable.SetVisible(visible, animated);
				}

				panelLocked = !panelLocked;
			}
		}

		/// <summary>
		/// Clears the trait grid and marks the panel populated, which also cancels a pending
		/// delayed close. Upgrades with no current level are dropped.
		/// </summary>
		private void OnShowFactoryActions(List<UnitModel> units, List<string> superIds)
		{
			GameObjectUtil.DestroyAllChildren(view.traitGrid.transform);
			this.isPopulated = true;

			PlayerStateModel currentState = currentMatchService.currentMatch.state.currentPlayerState;

			var upgrades = new List<EntityUpgrade>();
			upgrades.AddRange(units.Select(unit => entityUpgradeService.GetCurrentUpgradeLevelForClass(unit.unitClass)).Where(upgrade => upgrade != null));

			var superUpgrades =
				superIds.Select(super => entityUpgradeService.GetCurrentUpgradeLevelForClass(super)).Where(
					upgrade => upgrade != null);
			upgrades.AddRange(superUpgrades);


			// Buttons are ordered by deploy cost, and equal costs by class id. Example: scout 2,
			// tank 3, bomb 3 gives scout, bomb, tank.
			upgrades = upgrades.OrderBy(x => x.deployCost).ThenBy(x=>x.classId).ToList();


			// Funds are read once, here, and passed to each new button for its initial
			// affordability.
			StartCoroutine(PopulateFactoryActions(upgrades, units, currentState.funds));
			setPlayerControlsVisibilitySignal.Dispatch(false);
		}

		private IEnumerator PopulateFactoryActions(List<EntityUpgrade> upgrades, List<UnitModel> units, int playerFunds)
		{
		  view.ClearCurrentButtons();
		  this.view.factoryPresentable.gameObject.SetActive(true);
		  //The grid needs a frame before we add all the new buttons if it has the shoulders style background.	
		  //Otherwise the new backgrounds are not resized correctly
		  yield return null;

			// Assigned only after the wait, so handlers running during that frame still iterate
			// the previous buttons.
			buttons = new List<BaseRadioButtonView>();

			foreach( var upgrade in upgrades )
			{
				if(upgrade.type == EntityUpgradeType.Unit)
				{
					// Takes the first unit whose class equals the upgrade's class id. Upgrade
					// types other than Unit and SuperPower get no button.
					UnitModel unit = units.Where(u => u.unitClass == upgrade.classId).ToList()[0];
					buttons.Add(view.AddUnitToFactoryGrid(unit, playerFunds, upgrade));
				}
				else if (upgrade.type == EntityUpgradeType.SuperPower)
				{
					buttons.Add(view.AddSuperToFactoryGrid(upgrade.classId, playerFunds, upgrade));
				}
			}

			// The container's selection is then handled by the OnActionButtonSelected callback set
			// in OnConfigReady.
			view.factoryRadioButtonContainer.SetButtons(buttons);
			view.factoryActionsGrid.repositionNow = true;
		}

		/// <summary>
		/// Player controls are restored on every hide. The close itself is skipped when nothing is
		/// shown, and not restarted while one is already pending.
		/// </summary>
		private void OnHideFactoryActions(bool clearOnFinish)
		{
			setPlayerControlsVisibilitySignal.Dispatch(true);
		    if(!isPopulated)
		    {
		        return;
		    }

		    if (closeCoroutine == null)
		    {
		        this.closeCoroutine = StartCoroutine(CloseDelayedCoroutine());
		    }
		}

		/// <summary>
		/// Setting isPopulated here lets a show that arrives during CloseDelayedCoroutine's 0.05 s
		/// wait keep the panel open.
		/// </summary>
		private void OnShowUnitActions(MatchActionCollection actions)
		{
		    isPopulated = true;
		    view.PopulateUnitActions(actions);
		    setPlayerControlsVisibilitySignal.Dispatch(false);
		}

		/// <summary>
		/// Rebuilds the trait grid from scratch: one trait view per UnitTraitInfo from the trait
		/// service, with arrows hidden, then a reposition request.
		/// </summary>
		private void OnShowUnitTraits(UnitModel unit)
		{
			UnitTraitInfo[] traits = unitTraitService.GetUnitTraits(unit);

			GameObjectUtil.DestroyAllChildren(view.traitGrid.transform);
			foreach(UnitTraitInfo traitInfo in traits)
			{
				GameObject traitGameObj = NGUITools.AddChild(view.traitGrid.gameObject, ((Component)view.traitPrefab).gameObject);
				HudUnitTraitView traitView = traitGameObj.GetComponent<HudUnitTraitView>();

				traitView.Init(traitInfo, bundledTextureLibrary);
				traitView.HideArrows();
			}
			view.traitGrid.repositionNow = true;

			setPlayerControlsVisibilitySignal.Dispatch(false);
		}

		private void OnHideUnitActions()
		{
			setPlayerControlsVisibilitySignal.Dispatch(true);
		    if (closeCoroutine == null)
		    {
		        this.closeCoroutine = StartCoroutine(CloseDelayedCoroutine());
		    }
		}

		/// <summary>
		/// Clears isPopulated first, so any show within the next 0.05 s sets it again and aborts
		/// the close. closeCoroutine is nulled on both paths so later hides can start a new close.
		/// </summary>
		private IEnumerator CloseDelayedCoroutine()
		{
		    this.isPopulated = false;
		    yield return new WaitForSeconds(0.05f);
		    if (isPopulated)
		    {
		        this.closeCoroutine = null;
		        yield break;
		    }
		    this.view.Close();
		    this.closeCoroutine = null;
		}

		/// <summary>
		/// Looks only at the unit-action container, not the factory buttons, and changes highlight
		/// on every unit-action button whose action equals the given one.
		/// </summary>
		private void OnHighlightUnitAction(IMatchAction action, bool highlighted)
		{
			foreach (BaseRadioButtonView button in this.view.radioButtonContainer.buttons)
			{
				HudUnitActionButtonView actionButton = button as HudUnitActionButtonView;
				if (actionButton != null && actionButton.associatedAction == action)
				{
					actionButton.baseButton.SetHighlightActive(highlighted);
				}
			}
		}

		/// <summary>
		/// Among super-power buttons in the unit-action container, the matching one gets highlight
		/// and info panel set to showInfo and its upgrade info dispatched. Every other one is
		/// switched off.
		/// </summary>
		private void OnShowInfoUnitAction(IMatchAction action, bool showInfo)
		{
			foreach (BaseRadioButtonView button in this.view.radioButtonContainer.buttons)
			{
				HudSuperPowerActionButtonView actionButton = button as HudSuperPowerActionButtonView;
				if (actionButton != null)
				{
					if (actionButton.associatedAction == action)
					{
						actionButton.baseButton.SetHighlightActive(showInfo);

						actionButton.ShowInfoPanel(showInfo);
						BaseSuperPowerAction ss = action as BaseSuperPowerAction;
						SuperPowerComponentVO vo = superPowersService.GetSuperPowerComponentInfo(ss.associatedComponent.id);
						showSuperPowerInfoSignal.Dispatch(actionButton.associatedUpgrade);
					}
					else
					{
						actionButton.ShowInfoPanel(false);
						actionButton.baseButton.SetHighlightActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when the current player has no building with this id or it is already
		/// selected.
		/// </summary>
		private void SelectBuilding(string id)
		{
			PlayerStateModel player = currentMatchService.currentMatch.state.currentPlayerState;
			BuildingModel building = player.buildings.Find(b => b.id == id);

			if(building != null && blackboard.selectionProvider.selectedBuilding != building)
			{
				// hudTileSelectedHackSetSignal is true only for the duration of the tile selection
				// dispatch.
				hudTileSelectedHackSetSignal.Dispatch(true);
				tileSelectedSignal.Dispatch(building.associatedUnitBuilding.currentTile);
				hudTileSelectedHackSetSignal.Dispatch(false);
			}
		}

		/// <summary>
		/// When the building's tile is outside the camera's focus area, centers the camera on both
		/// the current focus point and the building so both are kept in view.
		/// </summary>
		private void ShowBuildingIfNeeded(string id)
		{
			PlayerStateModel player = currentMatchService.currentMatch.state.currentPlayerState;
			BuildingModel building = player.buildings.Find(b => b.id == id);

			if(!matchCameraService.IsInFocusArea(building.currentTile))
			{

				List<Vector3> positions = new List<Vector3>();
				positions.Add(matchCameraService.GetCurrentMapFocusPoint());
				positions.Add(gridService.TileToWorld(building.currentTile.position));
				matchCameraService.CenterOnto(positions.ToArray());

				// Zooms to view.zoomValueToZoomTo only when the current zoom exceeds
				// view.zoomOutIfZoomHigherThan.
				if(matchCameraService.GetZoom() > view.zoomOutIfZoomHigherThan)
				{
					matchCameraService.ZoomTo(view.zoomValueToZoomTo);
				}
			}
		}

		private void OnActionButtonSelected(BaseRadioButtonView button, bool wasAlreadySelected)
		{
			// Recorded first so that deselect or cancel signals following this press within 0.2 s
			// don't clear the selection.
			timeLastPressed = Time.time;

			bool isCurrentTurn = currentMatchService.currentMatch.state.currentPlayerState.id == matchPlayers.localPlayer.id;

			HudFactoryActionButtonView factoryButtonView = button as HudFactoryActionButtonView;
			if (factoryButtonView != null)
			{
				// Outside the local player's turn, a factory press only opens unit info.
				if(!isCurrentTurn)
				{
					UnitCollectionButtonData unitCollectionButtonData = new UnitCollectionButtonData();

					EntityUpgrade unitInfo = entityUpgradeService.CreateUnitUpgrade(factoryButtonView.associatedUnit.id);

					unitCollectionButtonData.entityUpgrade = unitInfo;
					unitCollectionButtonData.rarityColors = rarityColorService.GetRarityColors(unitInfo.rarityId);

					showUnitInfoSignal.Dispatch(factoryButtonView.associatedUnit);
				}
				else
				{
					if(blackboard.unitManager.bbSelectedUnit != null)
					{
						blackboard.componentActionsManager.CleanUp();
					}
					// skipInit is true only while the HQ is selected, then the camera is moved and
					// the factory selection is dispatched.
					unitActionSystemController.infoPanelManager.skipInit = true;
					SelectBuilding("hq");
					unitActionSystemController.infoPanelManager.skipInit = false;
					ShowBuildingIfNeeded("hq");
					factoryButtonSelectedSignal.Dispatch(factoryButtonView.associatedUnit);
				}
				return;
			}

			HudUnitActionButtonView unitButtonView = button as HudUnitActionButtonView;
			if (unitButtonView != null)
			{
				actionSelectedSignal.Dispatch(unitButtonView.associatedAction);
				return;
			}

			// Super buttons use two presses unless DoesSuperSkipConfirm is true: the first press
			// arms confirmation, the second (or the only one, when skipping) selects the HQ and
			// activates the power.
			HudSuperPowerActionButtonView superButtonView = button as HudSuperPowerActionButtonView;
			if (superButtonView != null)
			{

				if(!isCurrentTurn)
				{
					UnitCollectionButtonData unitCollectionButtonData = new UnitCollectionButtonData();

					EntityUpgrade unitInfo = entityUpgradeService.CreateSuperPowerUpgrade(superButtonView.superPowerId);

					unitCollectionButtonData.entityUpgrade = unitInfo;
					unitCollectionButtonData.rarityColors = rarityColorService.GetRarityColors(unitInfo.rarityId);

					showSuperPowerInfoSignal.Dispatch(unitInfo);
				}
				else
				{
					bool skipConfirm = DoesSuperSkipConfirm(superButtonView.associatedUpgrade);

					if(superButtonView.canAfford)
					{
						if(superButtonView.IsConfirming() || skipConfirm)
						{
							SelectBuilding("hq");
							superPowerActivatedSignal.Dispatch(superButtonView.superPowerId);
						}
						else
						{
							superButtonView.SetToConfirm();
						}

						// Every affordable press previews the post-cost funds. Example: funds 10
						// and deployCost 4 preview 10 to 6, which a later cancel undoes through
						// OnSuperCancelled.
						int dif = superButtonView.associatedUpgrade.deployCost;
						previewPlayerFundsSignal.Dispatch(matchPlayers.localPlayer, matchPlayers.localPlayer.funds, matchPlayers.localPlayer.funds - dif);

						superPowerActivateIndicatorSignal.Dispatch(superButtonView.superPowerId);
					}

					// Super info is shown even when the player can't afford the power.
					showSuperPowerInfoSignal.Dispatch(superButtonView.associatedUpgrade);
				}

				return;
			}
		}

		/// <summary>
		/// Ignored within 0.2 s of a press. Otherwise restores the funds display to the real value
		/// and then clears button selections.
		/// </summary>
		private void OnSuperCancelled()
		{
			if((Time.time - timeLastPressed) < DELAY_FORM_PRESS_TO_CLEAR)
			{
				return;
			}
			updatePlayerFundsSignal.Dispatch(matchPlayers.localPlayer, matchPlayers.localPlayer.funds, matchPlayers.localPlayer.funds);

			ResetButtons(false);
		}

		/// <summary>
		/// Case-sensitive substring test on the class id, so any class id containing "bomb" or
		/// "teleport" activates on the first press.
		/// </summary>
		private bool DoesSuperSkipConfirm(EntityUpgrade upgrade)
		{
			return upgrade.classId.Contains("bomb") || upgrade.classId.Contains("teleport");
		}
	}
}
