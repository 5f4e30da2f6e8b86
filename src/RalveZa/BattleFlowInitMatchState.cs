/*
 * Sets up the battle scene, preloads its assets and then picks the first battle state. OnEnter
 * registers a one-shot handler for the init-complete signal, stores the device user's id on the
 * blackboard and dispatches the init signal with the match, that id and the saved match state.
 * When the scene reports ready, a coroutine run by the operation executor preloads three
 * superpower audio entries, then each player's first senso and deck units with their component
 * visuals, then every loot prefab, one after another. Only then does it choose between game over,
 * resync and a new turn. A match state with no deck skips the preloading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
	public class BattleFlowInitMatchState : State<BattleFlowBlackboard>
    {
        [Inject] public InitMatchStateSignal initMatchStateSignal { get; set; }

        [Inject] public InitMatchStateCompleteSignal initMatchStateCompleteSignal { get; set; }

        [Inject] public IGraphicsOptionsService graphicsOptionsService { get; set; }

        [Inject] public IUserModel userModel { get; set; }

        [Inject] public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        [Inject]
        public IOperationExecutor executor { get; set; }

        [Inject]
        public IUnitDataProvider unitData { get; set; }

        [Inject]
        public IUnitPrefabService unitPrefabService { get; set; }

        [Inject]
        public ILootDataProvider lootData { get; set; }

        [Inject] public IAudioService audioService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowInitMatchState::OnEnter", GameLoggerLevel.BATTLE_FLOW);

            base.OnEnter(transitionData);

            // AddOnce is registered before the init signal is dispatched, so a listener that
            // completes synchronously still reaches OnMatchSceneReady, and the handler runs at
            // most once per registration.
            initMatchStateCompleteSignal.AddOnce(OnMatchSceneReady);

            // GetPlayer finds the user's entry in the match; its id becomes deviceUserId, which
            // the init params then carry.
            PlayerModel playerModel = data.currentMatch.players.GetPlayer(userModel.id);
            data.deviceUserId = playerModel.id;

            EasyTouch.instance.enable = false;

            MatchStateInitParams initParams = new MatchStateInitParams(data.currentMatch, data.deviceUserId, data.matchStateVo);
            initMatchStateSignal.Dispatch(initParams);
        }

        private void OnMatchSceneReady(MatchStateModel matchStateModel)
        {
            // Preloading runs as an enumerator through the executor, and GoToNextState is called
            // from inside it, so the state does not change until preloading finishes.
            executor.Execute(PreLoadBundles(matchStateModel));

            // GameObject.Find returns null when no active object has that name, hence the check; a
            // camera that is found is deactivated once the scene is ready.
            GameObject blackBackgrondCamera = GameObject.Find("BlackBackgroundCamera");
            if(blackBackgrondCamera!=null)
            {
                blackBackgrondCamera.SetActive(false);
            }
        }

        /// <summary>
        /// Final step of initialisation, reached only from PreLoadBundles. The checks run in order:
        /// a match the server marks complete goes to game over, otherwise a resync in progress goes
        /// to resync, otherwise a new turn starts.
        /// </summary>
        private void GoToNextState(MatchStateModel matchStateModel)
        {
            // Apply user selected graphics settings only during the Battle.
            // Doing so during the app's start-up would override build's settings.
            graphicsOptionsService.ApplyCurrentlySavedSettings();

            // Stops the device screen from sleeping; in Unity this setting is global and stays in
            // effect until it is changed.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;


            if (data.currentMatch.serverState.isComplete)
            {
                stateMachine.ChangeState<BattleFlowGameOverState>();
            }
            else
            {
                if (battleNetworkMessageService.isResyncInProgress())
                {
                    stateMachine.ChangeState<BattleFlowResyncState>();
                }
                else
                {
                    stateMachine.ChangeState<BattleFlowStartNewTurnState>();
                }
            }
        }

        private System.Collections.IEnumerator PreLoadBundles(MatchStateModel matchStateModel)
        {
            if (matchStateModel.HasNoDeck())
            {
                GoToNextState(matchStateModel);
                Logger.Log("BattleFlowInitMatchState::Preloaded bundles (SKIPED)", GameLoggerLevel.BATTLE_FLOW);
                yield break;
            }

            // Each audio entry is stored in a static field of SuperPowerHqLaserVisualPlayerCommand
            // and preloaded only when GetAudioInfo returns one.
            SuperPowerHqLaserVisualPlayerCommand.audioInfoMood = audioService.GetAudioInfo(-1312993353);
            if(SuperPowerHqLaserVisualPlayerCommand.audioInfoMood != null)
            {
                audioService.PreLoadAudioInfo(SuperPowerHqLaserVisualPlayerCommand.audioInfoMood);
            }

            SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserEffect = audioService.GetAudioInfo(-811936388);
            if (SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserEffect != null)
            {
                audioService.PreLoadAudioInfo(SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserEffect);
            }

            SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserImpact = audioService.GetAudioInfo(1502562941);
            if (SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserImpact != null)
            {
                audioService.PreLoadAudioInfo(SuperPowerHqLaserVisualPlayerCommand.audioInfoLaserImpact);
            }

            // Players are handled in collection order, one nested enumerator per player, and loot
            // prefabs follow once every player is done.
            PlayerStateCollection playerStates = data.currentMatch.state.playerStates;
            for (int i = 0; i < playerStates.Count; i++)
            {
                PlayerStateModel player = playerStates[i];
                yield return PreLoadUnits(player);
            }

            yield return PreLoadLootPrefabs();

            Logger.Log("BattleFlowInitMatchState::Preloaded bundles", GameLoggerLevel.BATTLE_FLOW);

            GoToNextState(matchStateModel);
        }

        /// <summary>
        /// Preloads one player's first senso and each standard unit in the deck.
        /// unitClassIdToUnitDataRefs maps a deck class id to a unit data id, which is the key into
        /// the senso or unit model tables. A player with no match settings or no deck logs an error
        /// and contributes nothing.
        /// </summary>
        private System.Collections.IEnumerator PreLoadUnits(PlayerStateModel player)
        {
            PlayerMatchSettingsModel playerMatchSettings = player.matchSettings;
            if (playerMatchSettings == null || playerMatchSettings.unitDeck == null)
            {
                Logger.Error("Unable to get player settings!!!");
                yield break;
            }
            Dictionary<string, string> unitIdReference = playerMatchSettings.unitClassIdToUnitDataRefs;

            // Load sensos
            if (playerMatchSettings.unitDeck.sensoClasses != null && playerMatchSettings.unitDeck.sensoClasses.Count > 0)
            {
                // Only the first senso class is loaded. Empty class ids and empty mapped ids are
                // skipped, but a class id missing from the map makes the Dictionary indexer throw
                // KeyNotFoundException.
                string sensoClassId = playerMatchSettings.unitDeck.sensoClasses[0];
                if (!string.IsNullOrEmpty(sensoClassId))
                {
                    string unitId = unitIdReference[sensoClassId];
                    if (!string.IsNullOrEmpty(unitId))
                    {
                        yield return PreloadUnit(unitData.allSensos[unitId]);
                    }
                }
            }

            // Load standard units
            foreach (string unitClassId in playerMatchSettings.unitDeck.unitClasses)
            {
                // Empty entries in unitClasses are skipped, so a deck with blank slots still
                // preloads the filled ones.
                if (!string.IsNullOrEmpty(unitClassId))
                {
                    string unitId = unitIdReference[unitClassId];
                    if (!string.IsNullOrEmpty(unitId))
                    {
                        yield return PreloadUnit(unitData.allUnitModels[unitId]);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the unit's main prefab first, then each component that has a non-empty visualId;
        /// for example, a unit with three components, one of them lacking a visualId, gives one
        /// prefab load and two component loads.
        /// </summary>
        private System.Collections.IEnumerator PreloadUnit(UnitModel unit)
        {
            string visualId = unit.GetVisualId();
            yield return unitPrefabService.LoadUnitPrefabCoroutine(visualId);

            foreach (ComponentModel componentModel in unit.GetComponents())
            {
                if (!string.IsNullOrEmpty(componentModel.visualId))
                {
                    yield return unitPrefabService.PreLoadComponent(componentModel.visualId);
                }
            }
        }

        private System.Collections.IEnumerator PreLoadLootPrefabs()
        {
            // lootData is copied into a list with LINQ's ToList, then each loot asset is loaded in
            // turn by its asset_linkage.
            IList<LootVO> allLootVOs = lootData.ToList();
            foreach (var lootVO in allLootVOs)
            {
                yield return unitPrefabService.PreLoadLoot(lootVO.asset_linkage);
            }
        }
    }
}
