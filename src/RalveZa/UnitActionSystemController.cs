/*
 * Builds the selection and action managers for a match and serves as their shared blackboard: each
 * manager receives this controller in Setup and reads flags and other managers from its public
 * fields, as UnitRangeViewManager does. PostConstruct creates all managers on one child object of
 * the match view; Setup then attaches the selection provider and listeners, which Stop removes. A
 * tile click cleans up, selects, then inits the managers; end of turn cleans up and sends an
 * end-turn command unless the match already has a winner.
 */
using strange.extensions.injector.api;
using RalveZa.EntitySelectionSystem;
using UnityEngine;

namespace RalveZa
{
	public class UnitActionSystemController
	{
		[Inject(GameSceneInjection.INJECTION_BINDER)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		[Inject(GameSceneInjection.MATCH_CONTEXT_VIEW)]
		public GameObject matchContextView { get; set; }

		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }

		[Inject]
		public IGameObjectService<BuildingModel> buildingService { get; set; }

		[Inject]
		public IPlayerCommandService playerCommandService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		[Inject]
		public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

		[Inject]
		public HudTileSelectedHackSetSignal hudTileSelectedHackSetSignal { get; set; }

		/// <summary>
		/// Null until Setup, but Stop and CleanUpManagers use it, so Setup must run first.
		/// </summary>
		public IEntitySelectionProvider selectionProvider;

		public bool dragCurrentlyActive;

		public bool isDeployMode;

		public bool isSensoDeploy;

		public bool isUnitBeingPreviewed;

		/// <summary>
		/// While true, SetupSelectedUnit selects without playing the selection sound.
		/// </summary>
		public bool hudTileSelectedHack;

		public bool dragIsAllowed = true;

		public UnitManager unitManager;

		public ComponentActionsManager componentActionsManager;

		public TileClickManager tileClickManager;

		public ReticleVisualsManager reticleVisualsManager;

		public MovementPathManager movementPathManager;

		public ActionMenuManager actionMenuManager;

		public UnitRangeViewManager unitRangeViewManager;

		public UnitPathAndLocationManager unitPathAndLocationManager;

		public DeployMenuManager deployManager;

		public ExecuteCommandManager commandManager;

		public InfoPanelManager infoPanelManager;

		/// <summary>
		/// Each manager's Setup runs before the managers added after it exist, so a Setup must not
		/// reach later managers through this controller.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			GameObject gameObject = new GameObject("actionSystem");
			GameObjectUtil.AddChild(matchContextView, gameObject);
			unitManager = AddManager<UnitManager>(gameObject);
			componentActionsManager = AddManager<ComponentActionsManager>(gameObject);
			tileClickManager = AddManager<TileClickManager>(gameObject);
			reticleVisualsManager = AddManager<ReticleVisualsManager>(gameObject);
			movementPathManager = AddManager<MovementPathManager>(gameObject);
			actionMenuManager = AddManager<ActionMenuManager>(gameObject);
			unitRangeViewManager = AddManager<UnitRangeViewManager>(gameObject);
			unitPathAndLocationManager = AddManager<UnitPathAndLocationManager>(gameObject);
			deployManager = AddManager<DeployMenuManager>(gameObject);
			commandManager = AddManager<ExecuteCommandManager>(gameObject);
			infoPanelManager = AddManager<InfoPanelManager>(gameObject);
		}

		public void Setup(IEntitySelectionProvider selBb)
		{
			selectionProvider = selBb;
			selectionProvider.endTurnSignal.AddListener(OnEndTurn);
			hudTileSelectedHackSetSignal.AddListener(OnHudTileSelectedHackSet);
		}

		public void Stop()
		{
			CleanUpManagers();
			selectionProvider.endTurnSignal.RemoveListener(OnEndTurn);
			hudTileSelectedHackSetSignal.RemoveListener(OnHudTileSelectedHackSet);
		}

		/// <summary>
		/// Injection comes before Setup so that Setup can use the injected services.
		/// </summary>
		private T AddManager<T>(GameObject gameObject) where T : MoveOrActionManager
		{
			T val = gameObject.AddComponent<T>();
			injectionBinder.injector.Inject(val);
			val.Setup(this);
			return val;
		}

		/// <summary>
		/// Resets the blackboard flags, then inits each manager, info panel first and component
		/// actions last.
		/// </summary>
		public void InitManagers(bool reset = true)
		{
			CleanUpBlackboard();
			infoPanelManager.Init();
			unitManager.Init();
			unitPathAndLocationManager.Init();
			tileClickManager.Init();
			reticleVisualsManager.Init();
			movementPathManager.Init();
			actionMenuManager.Init();
			unitRangeViewManager.Init();
			deployManager.Init();
			commandManager.Init();
			componentActionsManager.Init();
		}

		/// <summary>
		/// reset false keeps the info panel, resetMovement false keeps the movement path; the
		/// blackboard flags and the selection provider are reset either way.
		/// </summary>
		public void CleanUpManagers(bool reset = true, bool resetMovement = true)
		{
			if (reset)
			{
				infoPanelManager.CleanUp();
			}
			unitManager.CleanUp();
			unitPathAndLocationManager.CleanUp();
			tileClickManager.CleanUp();
			reticleVisualsManager.CleanUp();
			if (resetMovement)
			{
				movementPathManager.CleanUp();
			}
			actionMenuManager.CleanUp();
			unitRangeViewManager.CleanUp();
			deployManager.CleanUp();
			commandManager.CleanUp();
			componentActionsManager.CleanUp();
			CleanUpBlackboard();
			selectionProvider.CleanUp();
		}

		/// <summary>
		/// Tiles with a unit, building or loot clean up (keeping the info panel), try to select,
		/// and on success init the managers and show attack preview icons for a unit. A null or
		/// empty tile, or a failed selection, plays a sound, unselects and dispatches the visual
		/// tile signal with the tile, which may be null.
		/// </summary>
		public void NewTileClicked(TileModel tile)
		{
			bool flag = false;
			if (tile == null)
			{
				flag = true;
			}
			else if (tile.unit != null || tile.terrain is BuildingModel || tile.loot != null)
			{
				// Runs before the selection attempt, so a failed selection still leaves the
				// managers cleaned up.
				CleanUpManagers(false);
				if (SetupSelectedUnit(tile))
				{
					InitManagers(false);
					if (tile.unit != null)
					{
						reticleVisualsManager.SetAttackPreviewIcons(tile.unit, null);
					}
				}
				else
				{
					flag = true;
				}
			}
			else
			{
				flag = true;
			}
			if (flag)
			{
				audioService.PlayFX(audioService.GetAudioInfo(182959303));
				selectionProvider.UnselectEntity();
				selectionProvider.visualTileSelectedSignal.Dispatch(tile);
			}
		}

		private void CleanUpBlackboard()
		{
			isSensoDeploy = false;
		}

		/// <summary>
		/// Cleans up before the end-turn command is sent, so no selection or highlight outlives the
		/// turn.
		/// </summary>
		private void OnEndTurn()
		{
			CleanUpManagers();
			if (string.IsNullOrEmpty(currentMatchService.currentMatch.state.winnerId))
			{
				EndTurnPlayerCommand command = playerCommandService.CreatePlayerCommand<EndTurnPlayerCommand>();
				selectionProvider.ExecuteCommand(command);
			}
			else
			{
				Logger.Warn("Match already complete. Ignoring end turn.");
			}
		}

		/// <summary>
		/// Clears the four selection fields first, so a failed call leaves nothing selected. A
		/// building wins when the tile's unit is null or is itself a building; otherwise a
		/// non-building unit is chosen, then loot. A tile with a building and a non-building unit
		/// on it selects the unit. A unit without a game object fails, and forceSensoDeploy fails
		/// unless the building's id is "hq". Success needs a mediator or loot; the fields are then
		/// set and visualUnitSelectedSignal fires.
		/// </summary>
		public bool SetupSelectedUnit(TileModel selectedTile, bool forceSensoDeploy = false)
		{
			selectionProvider.selectedGamePieceMediator = null;
			selectionProvider.selectedBuilding = null;
			selectionProvider.selectedUnit = null;
			selectionProvider.selectedLoot = null;
			if (selectedTile == null)
			{
				return false;
			}
			GamePieceMediator gamePieceMediator = null;
			UnitModel unitModel = null;
			BuildingModel buildingModel = null;
			LootModel lootModel = null;
			if (selectedTile.terrain is BuildingModel && (selectedTile.unit == null || selectedTile.unit.isBuilding))
			{
				buildingModel = selectedTile.terrain as BuildingModel;
				GameObject gameObject = buildingService.GetGameObject(buildingModel);
				gamePieceMediator = gameObject.GetComponent<BuildingMediator>();
			}
			else if (selectedTile.unit != null && !selectedTile.unit.isBuilding)
			{
				unitModel = selectedTile.unit;
				GameObject gameObject2 = unitViewService.GetGameObject(unitModel);
				if (gameObject2 == null)
				{
					return false;
				}
				gamePieceMediator = gameObject2.GetComponent<UnitMediator>();
			}
			else if (selectedTile.loot != null)
			{
				lootModel = selectedTile.loot;
			}
			if (forceSensoDeploy && (buildingModel == null || buildingModel.id != "hq"))
			{
				return false;
			}
			bool flag = gamePieceMediator != null || lootModel != null;
			if (flag)
			{
				selectionProvider.selectedGamePieceMediator = gamePieceMediator;
				selectionProvider.selectedBuilding = buildingModel;
				selectionProvider.selectedUnit = unitModel;
				selectionProvider.selectedLoot = lootModel;
				if (selectionProvider.selectedGamePieceMediator != null && !hudTileSelectedHack)
				{
					audioService.PlayFX(((Component)selectionProvider.selectedGamePieceMediator).gameObject.GetComponent<GamePieceView>().audioInfoSelected);
				}
				selectionProvider.visualUnitSelectedSignal.Dispatch(selectedTile);
			}
			return flag;
		}

		private void OnHudTileSelectedHackSet(bool value)
		{
			hudTileSelectedHack = value;
		}
	}
}
