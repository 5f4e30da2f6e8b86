/*
 * Rebuilds the scene's game objects to mirror a match state. It sets up the player roster, clears
 * every game object service, initialises the HUD, and then starts one coroutine per player,
 * neutral building, loot item and terrain override. It waits until the shared counter
 * numEntitiesRemaining drops to zero, and finally replays component sync results onto the unit
 * visuals. The counter is filled before any creation starts. Each unit, building and loot
 * coroutine lowers it exactly once, whether its object was created or not. Player objects and
 * terrain tiles are not counted, so the wait does not cover them.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class InitMatchViewToStateCommand : MonoBehaviourCommand
    {
        [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
        [Inject] public IGameObjectService<PlayerStateModel> playerStateGameObjectService { get; set; }
        [Inject] public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }
        [Inject] public IGameObjectService<TerrainModel> terrainGameObjectService { get; set; }
        [Inject] public IGameObjectService<LootModel> lootGameObjectService { get; set; }

        [Inject] public LootInitializingSignal lootInitializingSignal { get; set; }

        [Inject] public IMatchGridService gridService { get; set; }

        [Inject] public SetUnitDestroyedCelebrationOnOffSignal setUnitDestroyedCelebrationOnOffSignal { get; set; }
        [Inject] public MatchStateInitParams initParams { get; set; }
        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }

        /// <summary>
        /// Count of unit, building and loot creations still running, shared by every creation
        /// coroutine; the main coroutine polls it each frame.
        /// </summary>
        int numEntitiesRemaining;

        protected override IEnumerator ExecuteCoroutine()
        {
            // The roster must be set up first, because InitializeHud reads localPlayer and
            // remotePlayer from it.
            matchPlayers.Init(initParams.match.state, initParams.userId);
            matchPlayers.SetupLocalPlayer(initParams.match.type);

            // No object is created until all five services have finished clearing, so old and new
            // objects are never present together.
            yield return StartCoroutine(CleanupGameObjectServices());

            InitializeHud();

            //Create new match and spawn units
            numEntitiesRemaining = GetNumberOfEntitiesToInitialize(initParams.match.state);
            // Units and buildings are started inside CreatePlayer once each player object exists,
            // but they were already counted, so the total cannot reach zero early.
            CreateAllEntities(initParams.match.state);
            // Polls one frame at a time; with nothing to create the count is zero and no frame is
            // waited.
            while (numEntitiesRemaining > 0)
                yield return null;

            // Runs only after every counted creation has ended, so the object lookups in the sync
            // see the final set of created objects.
            yield return SyncVisualWithGameLogic(initParams.match.state);

            Release();
        }

        IEnumerator CleanupGameObjectServices()
        {
            GridView.Instance.ClearHighlights(true);

            //Setup new game services and initialize the graphics
            Coroutine playerClearCoroutine = StartCoroutine(playerStateGameObjectService.Clear());
            // All five clears start at once and run side by side.
            Coroutine unitClearCoroutine = StartCoroutine(unitGameObjectService.Clear());
            Coroutine lootClearCoroutine = StartCoroutine(lootGameObjectService.Clear());
            Coroutine buildingClearCoroutine = StartCoroutine(buildingGameObjectService.Clear());
            Coroutine terrainClearCoroutine = StartCoroutine(terrainGameObjectService.Clear());
            // Yielding on each clear in turn ends only when all five are done, whatever order they
            // finish in.
            yield return playerClearCoroutine;
            yield return unitClearCoroutine;
            yield return lootClearCoroutine;
            yield return buildingClearCoroutine;
            yield return terrainClearCoroutine;
        }

        void InitializeHud()
        {
            // True when any remote building's associated unit building has the unit class "HQ".
            bool remoteHasOpposingQueen = matchPlayers.remotePlayer.buildings.FirstOrDefault(b => b.associatedUnitBuilding.unitClass == "HQ") != null;

            MatchHudView hudView = matchHudService.hudView;
            hudView.Init(initParams.match, matchPlayers.localPlayer, matchPlayers.remotePlayer, remoteHasOpposingQueen);

            // The match's pointsScoring setting is what switches the unit-destroyed celebration on
            // or off.
            setUnitDestroyedCelebrationOnOffSignal.Dispatch(initParams.match.settings.pointsScoring);
        }

        #region Create graphics Objects

        /// <summary>
        /// Totals the creations that will decrement the counter; for example two players with 3
        /// units and 2 buildings each, 1 neutral building and 2 loot items give 6 + 4 + 1 + 2 = 13.
        /// </summary>
        int GetNumberOfEntitiesToInitialize(MatchStateModel matchState)
        {
            int numUnits = 0, numBuildings = 0, numLoot = 0;
            for (int i = 0; i < matchState.playerStates.Count; i++)
            {
                PlayerStateModel playerState = matchState.playerStates[i];
                numUnits += playerState.units.Count;
                numBuildings += playerState.buildings.Count;
            }
            numBuildings += matchState.neutralBuildings.Count;
            numLoot += matchState.loot.Count;

            return numUnits + numBuildings + numLoot;
        }

        void CreateAllEntities(MatchStateModel matchState)
        {
            for (int j = 0; j < matchState.playerStates.Count; j++)
            {
                PlayerStateModel playerState = matchState.playerStates[j];

                StartCoroutine(CreatePlayer(playerState, j));
            }

            foreach (BuildingModel building in matchState.neutralBuildings)
            {
                // Neutral buildings have no owning player, so they are passed a player index of
                // -1.
                StartCoroutine(CreateBuilding(building, -1));
            }

            foreach (LootModel loot in matchState.loot)
            {
                StartCoroutine(CreateLoot(loot));
            }

            foreach (TerrainModel tile in matchState.tileOverrides)
            {
                // Terrain overrides are started without being counted, so the wait in
                // ExecuteCoroutine may finish before they do.
                StartCoroutine(terrainGameObjectService.CreateNewGameObject(new CreateGameObjectRequest<TerrainModel>(tile, true, true)));
            }
        }

        IEnumerator CreateLoot(LootModel loot)
        {
            // The signal is sent with true once for every loot item, before that item's object is
            // requested.
            lootInitializingSignal.Dispatch(true);
            var lootRequest = new CreateGameObjectRequest<LootModel>(loot);
            // Loot is placed at its tile's world position on the Loot grid layer.
            lootRequest.initialPosition = gridService.TileToWorld(loot.currentTile.position, MatchGridLayer.Loot);
            yield return StartCoroutine(lootGameObjectService.CreateNewGameObject(lootRequest));
            // A failed creation is only logged; the counter below is still lowered, so the wait
            // does not stall.
            if (lootRequest.createdGameObject != null)
            {
                var lootView = lootRequest.createdGameObject.GetComponent<LootPickupView>();
                StartCoroutine(lootView.PlayIdleAnimationCoroutine());
            }
            else
                Logger.Error(string.Format("Could not created {0} @{1}", loot.id, loot.currentTile.position));

            numEntitiesRemaining--;
        }

        IEnumerator CreateBuilding(BuildingModel building, int playerIndex)
        {
            var buildingRequest = new CreateGameObjectRequest<BuildingModel>(building);
            buildingRequest.initialPosition = gridService.TileToWorld(building.currentTile.position, UnitMovementType.NONE);
            yield return StartCoroutine(buildingGameObjectService.CreateNewGameObject(buildingRequest));
            // The counter is lowered before the null check, so a building that failed to be
            // created still counts as done.
            numEntitiesRemaining--;

            GameObject buildingGameObject = buildingRequest.createdGameObject;
            if (buildingGameObject == null)
            {
                Logger.Error(string.Format("Could not created {0} @{1}", building.id, building.currentTile.position));
                yield break;
            }

            // A building whose associated unit building is dead still gets an object, but all of
            // its renderers are turned off.
            if (!building.associatedUnitBuilding.isAlive)
                GameObjectUtil.DisableAllRenderers(buildingGameObject);
            else
                GameObjectUtil.EnableAllRenderers(buildingGameObject);
        }

        IEnumerator CreateUnit(UnitModel unit, int playerIndex)
        {
            //sanity check - make sure units with no tiles don't fuck us up, since they should technically not exist on the map
            if (unit.currentTile != null)
            {
                var unitRequest = new CreateGameObjectRequest<UnitModel>(unit);
                unitRequest.initialPosition = gridService.TileToWorld(unit.currentTile.position, unit.movementTypeFlag);
                yield return StartCoroutine(unitGameObjectService.CreateNewGameObject(unitRequest));

                GameObject unitBaseGO = unitRequest.createdGameObject;
                if (unitBaseGO != null)
                {
                    UnitMediator unitMediator = unitBaseGO.GetComponent<UnitMediator>();
                    // Only a unit whose object was created is turned to face its team's direction
                    // and has its occupancy indicator refreshed.
                    unitMediator.FaceTeamDirection();

                    UnitView unitView = unitBaseGO.GetComponent<UnitView>();
                    unitView.unitIndicator.RefreshOccupancyIndicator();
                }
                else
                    Logger.Error(string.Format("Could not created {0} @{1}", unit.id, unit.currentTile.position));
            }
            // Lowered outside the tile check, so a unit that has no tile and gets no object still
            // counts as done.
            numEntitiesRemaining--;
        }

        IEnumerator CreatePlayer(PlayerStateModel playerState, int playerIndex)
        {
            var request = new CreateGameObjectRequest<PlayerStateModel>(playerState);
            // The player object is awaited before its units and buildings start, but those are not
            // awaited here; the shared counter tracks them instead.
            yield return StartCoroutine(playerStateGameObjectService.CreateNewGameObject(request));

            for (int i = 0; i < playerState.units.Count; i++)
            {
                UnitModel unit = playerState.units[i];

                StartCoroutine(CreateUnit(unit, playerIndex));
            }

            for (int j = 0; j < playerState.buildings.Count; j++)
            {
                BuildingModel building = playerState.buildings[j];

                StartCoroutine(CreateBuilding(building, playerIndex));
            }

            for (int k = 0; k < playerState.paintedTiles.Count; k++)
            {
                TileModel tile = playerState.paintedTiles[k];

                // Each tile the player has painted is highlighted for that player's team.
                GridView.Instance.HackySparkEditorOnlySetHighlight(tile.uid, playerState.team);
            }
        }
        #endregion

        /// <summary>
        /// Units loaded into another unit are skipped. For every other unit, each component's
        /// non-null OnSync result is sent to the view's matching ComponentVisual. A result whose
        /// component type has no entry in componentVisualDictionary is dropped.
        /// </summary>
        IEnumerator SyncVisualWithGameLogic(MatchStateModel matchState)
        {
            //Call OnSync for each of the units' views after they sync with game logic
            for (int i = 0; i < matchState.playerStates.Count; i++)
            {
                PlayerStateModel playerState = matchState.playerStates[i];

                for (int j = 0; j < playerState.units.Count; j++)
                {
                    UnitModel unit = playerState.units[j];
                    if (unit.isLoadedIntoUnit)
                        continue;

                    // Component results are collected before the unit object is looked up.
                    List<ComponentResult> componentResults = new List<ComponentResult>();
                    // Component OnSync runs even for units that are skipped further down for
                    // having no tile or no object.
                    foreach (ComponentModel component in unit.GetComponents())
                    {
                        var result = component.OnSync();
                        if (result != null)
                            componentResults.Add(result);
                    }

                    // Units without a tile get no game object, so there is nothing to wait for.
                    if (unit.currentTile == null)
                        continue;

                    // Every creation has ended before the sync, so a unit whose object failed to be
                    // created has none: it is skipped rather than waited for.
                    GameObject unitGO = unitGameObjectService.GetGameObject(unit, false);
                    if (unitGO == null)
                        continue;

                    UnitView unitView = unitGO.GetComponent<UnitView>();
                    foreach (ComponentResult result in componentResults)
                    {
                        ComponentVisual visual;
                        if (unitView.componentVisualDictionary.TryGetValue(result.componentType, out visual))
                        {
                            // Visual sync coroutines are started and not awaited, so the command
                            // can release while they are still running.
                            StartCoroutine(visual.OnSync(result));
                        }
                    }
                }
            }
            yield break;
        }
    }
}
