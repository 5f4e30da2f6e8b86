/*
 * Tracks the one active match and moves the game into and out of its scene. LoadCurrentMatch only
 * queues a MatchVO. LoadMatchSceneLoop, started in Init, polls once per frame and either unloads
 * the current match first or builds the MatchModel and dispatches the load signal. OnSceneLoaded
 * ends a load when the MATCH scene arrives, and ends an unload and clears caches when the EMPTY
 * scene arrives. The server calls add and clean named ids on matchSceneLock, and the Is* queries
 * classify currentMatch by type, turn and metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class CurrentMatchService : MonoBehaviour, ICurrentMatchService
    {
        /// <summary>
        /// Dependencies arrive by property injection; Init is marked PostConstruct so it runs once
        /// they are set.
        /// </summary>
        [Inject] public IObjectivesService objectivesServices { get; set; }
        [Inject] public IUnitPrefabService unitPrefabService { get; set; }
        [Inject] public IMatchService matchService { get; set; }
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public IPlayerCommandSerializer<string> stringSerializer { get; set; }
        [Inject] public LoadCurrentMatchSignal loadCurrentMatchSignal { get; set; }
        [Inject] public LoadSceneSignal loadSceneSignal { get; set; }
        [Inject] public IMapDataProvider mapData { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public SceneLoadedSignal sceneLoadedSignal { get; set; }
        [Inject] public IMatchSceneLock matchSceneLock { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IFxService fxService { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }

        /// <summary>
        /// Null when no match is active; set by SetCurrentMatchModel and cleared by the unload
        /// coroutine.
        /// </summary>
        public MatchModel currentMatch { get; private set; }
        /// <summary>
        /// Local clock time at which the client built the model, not a server value.
        /// </summary>
        public DateTime matchCreatedTimeStamp { get; private set; }

        public bool matchSceneIsUnloading { get; private set; }
        public bool matchSceneIsLoading { get; private set; }
        public bool loadInToExistingMatch { get; private set; }

        /// <summary>
        /// Holds at most one pending match; filled by LoadCurrentMatch and consumed by
        /// LoadMatchSceneLoop.
        /// </summary>
        private MatchVO queuedMatch;
        private bool waitingForMatchData = false;

        [PostConstruct]
        public void Init()
        {
            // Subscribe before starting the loop so scene completions that follow a dispatched
            // load are caught.
            sceneLoadedSignal.AddListener(OnSceneLoaded);
            StartCoroutine(LoadMatchSceneLoop());
        }

        /// <summary>
        /// Rejected calls still reset the reward data and the loadInToExistingMatch flag. A null
        /// match only warns, and a second queue request logs an error and keeps the first match.
        /// </summary>
        public void LoadCurrentMatch(MatchVO matchVO, bool loadInToExistingMatch = false)
        {
            matchService.matchRewardData = null;
            this.loadInToExistingMatch = loadInToExistingMatch;
            if (matchVO == null) Logger.Warn("Trying to loading into match with null matchVO");
            else if (queuedMatch == null)
            {
                Logger.Log("Match queued for load", GameLoggerLevel.MATCH_SCENE_LOADER);
                queuedMatch = matchVO;
            }
            else Logger.Error("Match already queued to load.");
        }


        public void UnloadCurrentMatch(MatchVO matchToLoadAfter = null, Action onComplete = null)
        {
            StartCoroutine(UnloadCurrentMatchCoroutine(matchToLoadAfter, onComplete));
        }

        /// <summary>
        /// Waits, in this order, for the lock and any load to finish, then clears currentMatch,
        /// loads the EMPTY scene, waits for the match scene root to go, pauses briefly and runs
        /// onComplete.
        /// </summary>
        private IEnumerator UnloadCurrentMatchCoroutine(MatchVO matchToLoadAfter, Action onComplete)
        {
            Logger.Log("Unloading current match", GameLoggerLevel.MATCH_SCENE_LOADER);
            matchSceneIsUnloading = true;
            matchSceneLock.isMatchSceneQueuedForUnload = true;
            Screen.sleepTimeout = SleepTimeout.SystemSetting; //Let screen sleep

            // The && binds tighter than ||, so the last clause waits while a match is queued and
            // none is current.
            while (!matchSceneLock.isLockClear || matchSceneIsLoading || queuedMatch != null && currentMatch == null)
            {
                yield return null;
            }

            // Cleared before the EMPTY scene loads. Once OnSceneLoaded drops the unloading flag,
            // the loop sees a queued match with no current one and loads it.
            currentMatch = null;

            //Load empty scene while waiting for the unload to finish.
            StartCoroutine(LoadEmptySceneCoroutine());

            while (MatchSceneRoot.instance != null)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private IEnumerator LoadEmptySceneCoroutine()
        {
            // Starts fading the music to zero and waits one frame before dispatching the scene
            // change.
            audioService.FadePrimaryMusic(0f, 1f);
            yield return null;

            loadSceneSignal.Dispatch(GameScene.EMPTY);
        }

        /// <summary>
        /// Null handlers throw before any server call. PVP matches first re-fetch the match by id
        /// and ignore the response; a failed fetch goes to onFailure and skips the acknowledge.
        /// </summary>
        public void AcknowledgeCurrentMatch(CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException(nameof(onSuccess));
            }
            if (onFailure == null)
            {
                throw new ArgumentNullException(nameof(onFailure));
            }

            if (currentMatch.type == MatchType.PVP)
            {
                matchService.RetrieveMatchesWithMatchIds(new List<string>() { currentMatch.id }, response =>
                {
                    InternalAcknowledgeMatch(onSuccess, onFailure);
                }, onFailure);
            }
            else
            {
                InternalAcknowledgeMatch(onSuccess, onFailure);
            }
        }

        private void InternalAcknowledgeMatch(CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            // Objectives are updated from currentMatch as it is when the callback runs, before the
            // caller's onSuccess.
            matchService.AcknowledgeMatch(currentMatch.id, (responseMatch, balanceUpdate, inventoryItems, updatedInventoryItems) =>
            {
                objectivesServices.HandleMatchCompletion(currentMatch);
                onSuccess(responseMatch, balanceUpdate, inventoryItems, updatedInventoryItems);
            }, onFailure);
        }

        /// <summary>
        /// The lock id is added before the call and cleaned on both success and failure. onFailure
        /// may be null here, but onSuccess is called without a check.
        /// </summary>
        public void CompleteCurrentMatch(CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            matchSceneLock.AddLockId("COMPLETE_MATCH_CALL");

            // Victory unless the model is flagged as a surrender; the winner id and surrender flag
            // are sent as well.
            MatchServerState serverState = MatchServerState.COMPLETED_VICTORY;

            if (currentMatch.isSurrender)
            {
                serverState = MatchServerState.COMPLETED_SURRENDER;
            }

            matchService.CompleteMatch(currentMatch.id, serverState, currentMatch.winnerId, currentMatch.isSurrender, (match, balanceUpdate, inventoryItems, updatedInventoryItems) =>
            {
                matchSceneLock.CleanLock("COMPLETE_MATCH_CALL");
                objectivesServices.HandleMatchCompletion(currentMatch);
                onSuccess(match, balanceUpdate, inventoryItems, updatedInventoryItems);
            }, errorMessage =>
            {
                matchSceneLock.CleanLock("COMPLETE_MATCH_CALL");

                if (onFailure != null)
                    onFailure(errorMessage);
            });
        }

        public void UpdatePlayerMatchSettings(
            Dictionary<string, string> metadata,
            MatchOperationSuccessHandler onSuccess = null,
            MatchOperationFailureHandler onFailure = null)
        {
            matchSceneLock.AddLockId("UPDATE_MATCH_CALL");
            string id = currentMatch.id;
            // The opponent is taken relative to the player whose turn the server VO records.
            string opponentId = currentMatch.players.GetOpponent(currentMatch.vo.current_turn_id).id;
            matchService.UpdatePlayerMatchSettings(id, opponentId, metadata, (matchVO) =>
            {
                matchSceneLock.CleanLock("UPDATE_MATCH_CALL");
                if (onSuccess != null)
                {
                    onSuccess(matchVO);
                }
            }, (errorMessage) =>
            {
                matchSceneLock.CleanLock("UPDATE_MATCH_CALL");
                // Without a failure handler, the error is only logged.
                if (onFailure != null)
                {
                    onFailure(errorMessage);
                }
                else
                {
                    Logger.Error(errorMessage);
                }
            });
        }


        public void UpdateCurrentMatch(MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            StartCoroutine(UpdateMatchCoroutine(onSuccess, onFailure));
        }

        /// <summary>
        /// Sends the model's state snapshot, serialized turn actions and next player id, then
        /// replaces currentMatch.vo with the server's reply.
        /// </summary>
        private IEnumerator UpdateMatchCoroutine(MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            //Let stuff settle so we can capture data properly.
            yield return null;
            // Two frames pass before the state is read, so values captured below reflect anything
            // applied during those frames.
            yield return null;

            string matchId = currentMatch.id;
            string finalSnapshot = currentMatch.state.ToStateVo().GetSerializedState();
            string turnActions = currentMatch.turnActions.Serialize(stringSerializer);
            string nextPlayerId = currentMatch.state.playerStates.currentPlayerState.id;

            Dictionary<string, string> addMeta = new Dictionary<string, string>();
            foreach (PlayerStateModel player in currentMatch.state.playerStates)
            {
                // A player with 3 bonus points and 5 used points is sent as "8" under the key
                // "<id>_score".
                string playerScore = (player.objectivesBonusPoints + player.objectivePointsUsed).ToString();
                // Dictionary.Add throws if two player states share an id.
                addMeta.Add(player.id + "_score", playerScore);
            }

            Dictionary<string, string> removeMeta = new Dictionary<string, string>();
            // The AI flag is listed for removal only when the current metadata has it.
            if (currentMatch.vo.metadata.ContainsKey("ai_turn_needs_processed"))
            {
                removeMeta.Add("ai_turn_needs_processed", string.Empty);
            }

            matchService.UpdateMatch(matchId, finalSnapshot, turnActions, nextPlayerId, addMeta, (matchVO) =>
            {
                currentMatch.vo = matchVO;
                if (onSuccess != null)
                {
                    onSuccess(matchVO);
                }
            }, onFailure, removeMeta);
        }

        /// <summary>
        /// Runs for the component's lifetime and skips every frame while a load or unload is in
        /// progress.
        /// </summary>
        private IEnumerator LoadMatchSceneLoop()
        {
            while (true)
            {
                yield return null;

                if (matchSceneIsUnloading || matchSceneIsLoading)
                {
                    continue;
                }

                if (queuedMatch != null)
                {
                    if (currentMatch != null)
                    {
                        // UnloadCurrentMatch sets matchSceneIsUnloading before its first yield, so
                        // the next frames skip here instead of starting a second unload.
                        UnloadCurrentMatch();
                    }
                    else
                    {
                        Logger.Log("Loading match", GameLoggerLevel.MATCH_SCENE_LOADER);
                        // The model is built before dispatch. Clearing the queue and raising the
                        // loading flag makes later frames wait for OnSceneLoaded.
                        SetCurrentMatchModel(queuedMatch);
                        loadCurrentMatchSignal.Dispatch(queuedMatch);
                        queuedMatch = null;
                        matchSceneIsLoading = true;
                    }
                }
            }
        }

        /// <summary>
        /// The map comes from the passed VO's map_id, but the MatchVO used for the model is looked
        /// up again in matchService by match_id.
        /// </summary>
        public MatchModel SetCurrentMatchModel(MatchVO match)
        {
            matchCreatedTimeStamp = DateTime.Now;
            MapVO mapVO = mapData[match.map_id];
            MatchVO matchVO = matchService.GetMatchById(match.match_id);

            currentMatch = new MatchModel(matchVO, mapVO);
            currentMatch.players[0].IsRealPlayer = true;
            // HasMatchAI reads currentMatch, so this has to follow the assignment above. Player 1
            // counts as real only when the match has no AI.
            currentMatch.players[1].IsRealPlayer = (HasMatchAI()) ? false : true;
            return currentMatch;
        }

        /// <summary>
        /// The retrieved list is not used, and the callback receives currentMatch itself.
        /// </summary>
        public void ReSyncMatchData(Action<MatchModel> onUpdateSuccess, MatchOperationFailureHandler onUpdateFailed)
        {
            matchService.RetrieveMatchesWithMatchIds(new List<string>() { currentMatch.id },
            (matches) =>
            {
                onUpdateSuccess(currentMatch);
            },
            onUpdateFailed);
        }

        /// <summary>
        /// Scenes are handled only when they match the pending direction: MATCH while loading,
        /// EMPTY while unloading.
        /// </summary>
        private void OnSceneLoaded(Scene scene)
        {
            if (scene == GameScene.MATCH && matchSceneIsLoading)
            {
                matchSceneIsLoading = false;
                Logger.Log("Match scene load complete.", GameLoggerLevel.MATCH_SCENE_LOADER);
            }
            else if (scene == GameScene.EMPTY && matchSceneIsUnloading)
            {
                scene.loaded = false;
                matchSceneIsUnloading = false;
                matchSceneLock.isMatchSceneQueuedForUnload = false;

                // Tears down match-only dialogs, units, and audio and fx caches, then forces a
                // collection and unloads unused assets.
                messageService.RemoveDialogContainer("MATCH_DIALOG_CONTAINER");
                unitPrefabService.ClearUnits();
                audioService.ClearCache();
                fxService.ClearCache();

                GC.Collect();
                Resources.UnloadUnusedAssets();
                Logger.Log("Match scene unload complete.", GameLoggerLevel.MATCH_SCENE_LOADER);

                // With a match still queued, the loop will load it next frame, so lobby music is
                // started only when nothing follows.
                if (queuedMatch == null)
                {
                    AudioInfoVO lobbyMusic = audioService.GetAudioInfo(-1024290177);
                    audioService.PlayMusic(lobbyMusic);
                    audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeUI);
                }
            }
        }
        
        public bool HasCurrentMatch()
        {
            return currentMatch != null;
        }

        /// <summary>
        /// These type queries dereference currentMatch and need a match to be set.
        /// </summary>
        public bool IsPNPMatch()
        {
            return currentMatch.type == MatchType.PNP;
        }

        public bool IsCPUMatch()
        {
            return currentMatch.type == MatchType.CPU;
        }

        public bool IsPVEMatch()
        {
            return currentMatch.type == MatchType.PVE;
        }

        public bool IsFtueMatch()
        {
            // True for a PVE match whose template id equals the id of a mission tagged MATCH_FTUE.
            return IsPVEMatch() && missionData.Where(m => m.tag_ids.Contains(MissionVO.MATCH_FTUE))
                .Where(mission => mission.id == currentMatch.vo.match_template_id).Count() > 0;
        }

        public bool IsCPUorPVEMatch()
        {
            return IsCPUMatch() || IsPVEMatch();
        }

        public bool IsPVPMatch()
        {
            return currentMatch.type == MatchType.PVP;
        }

        /// <summary>
        /// Always returns false; the PVP check result is discarded.
        /// </summary>
        public bool IsPVPAsyncMatch()
        {
            IsPVPMatch();
            return false;
        }

        /// <summary>
        /// Same result as IsPVPMatch.
        /// </summary>
        public bool IsPVPSyncMatch()
        {
            if (IsPVPMatch())
            {
                return true;
            }
            return false;
        }

        public bool IsPVPAIMatch()
        {
            // A PVP match counts as AI-backed when its metadata has the "pvp_mm_ai" key.
            return IsPVPMatch() && currentMatch.vo.metadata.ContainsKey("pvp_mm_ai");
        }

        public bool HasMatchAI()
        {
            return IsPVPAIMatch() || IsPVEMatch() || IsCPUMatch();
        }

        //Is current turn user's turn.
        public bool IsUserTurn()
        {
            return currentMatch.state.currentPlayerState.id == userModel.id;
        }

        public bool IsSyncReceiverTurn()
        {
            // A sync receiver is a PVP match on the other side's turn with no AI opponent.
            return IsPVPSyncMatch() && !IsUserTurn() && !IsPVPAIMatch();
        }

        public bool IsSyncSenderTurn()
        {
            return IsPVPSyncMatch() && IsUserTurn();
        }

        public bool IsAITurn()
        {
            return HasMatchAI() && !IsUserTurn();
        }

        public bool IsPracticeMatch()
        {
            return currentMatch.vo.metadata.ContainsKey("practice_mode");
        }

        public bool AllowUserEndTurn()
        {
            // In a PNP match either side may end the turn, not only the user.
            return IsPNPMatch() || IsUserTurn();
        }

        public bool HasNoDeck()
        {
            // Unlike the other queries, this one accepts a null currentMatch and returns true in
            // that case.
            return currentMatch == null || currentMatch.vo.metadata.ContainsKey(MissionVO.TAG_ID_NO_DECK);
        }
    }
}
