/*
 * Keeps the client's in-memory view of matches in step with the match server and turns local
 * requests into network calls. Two collections hold the state: active matches, which almost every
 * query and update reads, and archived ones, which receive matches once they are completed,
 * acknowledged or declined. Each create, update, complete or delete builds a request object,
 * attaches success and failure lambdas that refresh the collections and then call the caller's
 * handlers, and hands the request to the network service. Updates echo the stored match's update
 * sequence back to the server. Incoming match notifications, invite notifications and reward
 * signals reach the service through listeners registered when it is constructed.
 */
using Newtonsoft.Json;
using strange.extensions.promise.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Failure callback shape that reports both a readable message and a numeric code.
    /// </summary>
    public delegate void CompleteMatchOperationFailureHandler(string errorMessage, long errorCode);

    /// <summary>
    /// Built by injection: the PostConstruct method runs once the injected properties below are
    /// set, so no collection exists before then.
    /// </summary>
    public class MatchService : IMatchService
    {
        public const string PRACTICE_MODE_META_KEY = "practice_mode";

        /// <summary>
        /// Suffix searched for in metadata keys by YourPoints and OpponentPoints; a score key must
        /// contain both a player id and this text.
        /// </summary>
        public const string SCORE_KEY_SUFFIX = "_score";

        public const string PRODUCT_IDS_USED = "_product_ids_used";
        public const string PRODUCT_IDS_EQUIPPED = "_product_ids_equipped";

        /// <summary>
        /// Marks a PVP match as having an AI opponent; IsMatchSync, IsMatchNonAISync and the
        /// stale-match check in ValidateExistingMatches all test for this key.
        /// </summary>
        public const string PVP_AI_META_KEY = "pvp_mm_ai";
        public const string PVP_AI_META_KEY_INITIALIZED = "pvp_mm_ai_initialized";
        public const string PVP_AI_PLAYER_TURN_META_KEY = "ai_turn_needs_processed";

        private static readonly string[] MATCH_LIMITING_TRIGGER_IDS = new[] {
            "skirmish-standard-no-buildings",
            "skirmish-standard"
        };

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public IMapDataProvider mapData { get; set; }

        [Inject]
        public IMatchSettingsDataProvider matchSettingsData { get; set; }

        [Inject]
        public MatchOperationSignal matchOperationSignal { get; set; }

        [Inject]
        public AcknowledgeMatchSignal acknowledgeMatchSignal { get; set; }

        [Inject]
        public NotificationServiceSignal notificationServiceSignal { get; set; }

        [Inject]
        public MatchNotificationServiceSignal matchNotificationServiceSignal { get; set; }

        [Inject]
        public RewardReceiveSignal rewardReceiveSignal { get; set; }

        [Inject]
        public IMatchDataController matchDataController { get; set; }

        [Inject]
        public ISparkProfileDataProvider sparkProfileData { get; set; }

        [Inject]
        public INotificationService notificationService { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public IProductService productService { get; set; }

        [Inject]
        public IMatchSettingsFactory matchSettingsFactory { get; set; }

        [Inject]
        public ShowDirectInviteNotificationSignal showDirectInviteNotificationSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        /// <summary>
        /// Returned by IsInMatchMakingState.
        /// </summary>
        private bool isInMatchMakingState;

        // active matches have the active match settings
        private MatchCollection activeMatches;

        // main source of truth for archived matches
        private MatchCollection archivedMatches;

        /// <summary>
        /// Latest reward payload, set by OnRewadsReceived and exposed read-write through
        /// matchRewardData; null until a reward arrives.
        /// </summary>
        private RewardData rewardData;

        /// <summary>
        /// Set when an INVITE notification arrives and cleared by the next match that
        /// HandleMatchNotification processes, so exactly one invite popup is shown per flag.
        /// </summary>
        private bool pendingInvite = false;

        public bool IsInMatchMakingState()
        {
            return isInMatchMakingState;
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // Listeners are hooked up before the collections exist; both collections are then
            // built with the same operation signal.
            RegisterListeners();
            
            activeMatches = new MatchCollection(matchOperationSignal);
            archivedMatches = new MatchCollection(matchOperationSignal);
            
            rewardData = null;
        }

        private void RegisterListeners()
        {
            matchNotificationServiceSignal.AddListener(OnMatchNotifications);
            notificationServiceSignal.AddListener(OnNotifications);
            rewardReceiveSignal.AddListener(OnRewadsReceived);
        }

        /// <summary>
        /// Refreshes the whole active collection from the server using the special all-active id.
        /// </summary>
        public void RetrieveAllActiveRemoteMatches(MatchCollectionOperationSuccessHandler onSuccess = null, MatchOperationFailureHandler onFailure = null)
        {
            InternalRetrieveRemoteMatches(MatchId.ALL_ACTIVE.id, activeMatches, onSuccess, onFailure);
        }

        /// <summary>
        /// Same as the active refresh but fills the archived collection using the all-archived id.
        /// </summary>
        public void RetrieveAllArchivedRemoteMatches(MatchCollectionOperationSuccessHandler onSuccess = null, MatchOperationFailureHandler onFailure = null)
        {
            InternalRetrieveRemoteMatches(MatchId.ALL_ARCHIVED.id, archivedMatches, onSuccess, onFailure);
        }

        /// <summary>
        /// Shared fetch for both collections. An empty or missing result clears the target
        /// collection. For the active set, PVP matches already won or surrendered are acknowledged
        /// on the server and dropped from the list before it is applied, so they never enter
        /// activeMatches. The callback receives the filtered list, or the response's own null or
        /// empty list.
        /// </summary>
        private void InternalRetrieveRemoteMatches(string matchId, MatchCollection matches, MatchCollectionOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            GetMatchRequestVO request = new GetMatchRequestVO(new List<string>() { matchId });
            request.onSuccess = (matchResponseVO) =>
            {
                // A null list and an empty list are treated alike: the local collection is emptied
                // so no stale matches remain.
                if (matchResponseVO.matches == null || matchResponseVO.matches.Count == 0)
                {
                    matches.Clear();
                }
                else
                {
                    // Only the all-active fetch filters completed PVP matches; archived fetches
                    // are applied as returned.
                    if (matchId == MatchId.ALL_ACTIVE.id)
                    {
                        List<MatchVO> toRemove = new List<MatchVO>();

                        foreach (MatchVO match in matchResponseVO.matches)
                        {
                            if (match.match_type == MatchType.PVP.id)
                            {
                                if (match.state == MatchServerState.COMPLETED_VICTORY.id ||
                                    match.state == MatchServerState.COMPLETED_SURRENDER.id)
                                {
                                    // Acknowledgement runs as its own network request and only
                                    // logs its outcome; removal from the list below happens
                                    // straight away, without waiting for it.
                                    AcknowledgeMatch(match.match_id,
                                        (matchVO, balanceUpdate, inventoryItems, updatedInventoryItems) =>
                                        {
                                            Logger.Log("AcknowledgeMatch match: " + match.match_id);
                                        }, errorMessage =>
                                        {
                                            Logger.Error("Failed to AcknowledgeMatch match: " + match.match_id);
                                        });

                                    // Collected first and removed after the loop, because removing
                                    // from matchResponseVO.matches while enumerating it would
                                    // invalidate the foreach.
                                    toRemove.Add(match);
                                }
                            }
                        }

                        foreach (MatchVO matchVO in toRemove)
                        {
                            matchResponseVO.matches.Remove(matchVO);
                        }
                    }

                    // Settings are checked on the filtered list so removed matches are not
                    // touched.
                    matchSettingsFactory.SanityCheckMatchSettings(matchResponseVO.matches);

                    matches.RemoveAndUpdate(matchResponseVO.matches);
                }

                // The handler is optional; when it is absent, success is silent.
                if (onSuccess != null)
                {
                    onSuccess(matchResponseVO.matches);
                }
            };

            request.onFailure = response =>
            {
                // Without a failure handler the server's message is only logged.
                if (onFailure != null)
                {
                    onFailure(response.return_info);
                }
                else {
                    Logger.Error(response.return_info);
                }

            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Fetches specific matches and merges them into the active collection, without the
        /// clearing or completed-match filtering that the bulk fetch does.
        /// </summary>
        public void RetrieveMatchesWithMatchIds(List<string> matchIds, MatchCollectionOperationSuccessHandler onSuccess = null, MatchOperationFailureHandler onFailure = null)
        {
            // An empty or null id list sends no request; the success handler still runs, with null
            // instead of a list.
            if (matchIds == null || matchIds.Count == 0) {
                if(onSuccess != null) {
                    onSuccess(null);
                }
                Logger.Error("No matches retrieved: " + matchIds.PrintElements());
                return;
            }
            
            GetMatchRequestVO request = new GetMatchRequestVO(matchIds);
            request.onSuccess = response =>
            {
                // Only a non-empty result touches activeMatches; the handler is still called with
                // whatever list came back.
                if (response.matches != null && response.matches.Count > 0) {
                    matchSettingsFactory.SanityCheckMatchSettings(response.matches);
                    activeMatches.Update(response.matches);
                }

                if (onSuccess != null) {
                    onSuccess(response.matches);
                }
            };

            request.onFailure = response =>
            {
                if(onFailure != null) {
                    onFailure(response.return_info);
                } else {
                    Logger.Error(response.return_info);
                }
                
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Starts a PVE mission match and reports it through a promise instead of callbacks. The
        /// promise fails straight away if the mission id is unknown; otherwise it resolves once the
        /// server creates the match and it has been loaded as the current match.
        /// </summary>
        public Promise<MatchVO> CreateMissionMatch(string missionId, bool dontPushLoadingScreen = false)
        {
            Promise<MatchVO> matchPromise = new Promise<MatchVO>();

            MissionVO missionVO;
            // TryGetValue leaves missionVO null when the id is missing, which the check below
            // turns into a failed promise with no request sent.
            missionData.TryGetValue(missionId, out missionVO);

            if (missionVO == null)
            {
                string error = "Unable to create a mission with mission id: " + missionId;
                Logger.Error(error);
                matchPromise.ReportFail(new Exception(error));
                return matchPromise;
            }

            MatchSettingsVO matchSettings = matchSettingsFactory.CreateMatchSettings(missionId);

            // The metadata sent with the new match starts from the data versions the controller
            // reports.
            Dictionary<string, string> metadata = matchDataController.GetMatchDataVersions();

            // The loading screen is pushed before the request goes out, so it is already showing
            // while the server responds; passing true skips it.
            if (!dontPushLoadingScreen) {
                navigationService.PushModalView<LoadingScreenView>(ViewId.LOADING).Then((LoadingScreenView lsv) => {
                    lsv.SetData(missionVO, MatchType.PVE.id);
                });
            }

            CreateMatchRequestVO request = new CreateMatchRequestVO(MatchType.PVE, missionVO.map_id, missionVO.spark_profile_id, matchSettings, metadata, missionId);
            request.onSuccess = responseVO =>
            {
                // The newly created match is taken to be the last entry in the response list.
                MatchVO match = responseVO.matches.Last();

                activeMatches.Update(match);
                // The match becomes the current one before the promise dispatches, so promise
                // listeners can rely on it being loaded.
                currentMatchService.LoadCurrentMatch(match);

                matchPromise.Dispatch(match);
            };

            // On failure the error is shown to the user and also carried by the rejected promise.
            request.onFailure = responseVO =>
            {
                messageService.ShowError(responseVO.error);

                matchPromise.ReportFail(new Exception(responseVO.error));
            };

            networkService.ExecuteRequest(request);

            return matchPromise;
        }

        /// <summary>
        /// Both handlers are required and a null one throws immediately; settings are built from
        /// the mission id and the given player becomes the opponent.
        /// </summary>
        public void CreatePVPMatch(MissionVO mission, string opponentId, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchSettingsVO matchSettings = matchSettingsFactory.CreateMatchSettings(mission.id);

            CreateMatch(MatchType.PVP, mission.map_id, opponentId, mission.id, onSuccess, onFailure, matchSettings);
        }

        /// <summary>
        /// Pass-and-play uses the literal "pnp" as the opponent id, since both sides play on one
        /// device.
        /// </summary>
        public void CreatePassAndPlayMatch(MissionVO mission, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchSettingsVO matchSettings = matchSettingsFactory.CreateMatchSettings(mission.id);

            CreateMatch(MatchType.PNP, mission.map_id, "pnp", mission.id, onSuccess, onFailure, matchSettings);
        }

        /// <summary>
        /// Unlike the PVP and pass-and-play paths, CPU settings come from the mission's
        /// match_settings_id entry, and the mission's spark profile id stands in as the opponent.
        /// </summary>
        public void CreateCpuMatch(MissionVO mission, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }
            
            MatchSettingsVO matchSettings = matchSettingsFactory.CreateMatchSettings(matchSettingsData[mission.match_settings_id]);

            CreateMatch(MatchType.CPU, mission.map_id, mission.spark_profile_id, mission.id, onSuccess, onFailure, matchSettings);
        }

        /// <summary>
        /// Common creation path for PVP, pass-and-play and CPU matches. Metadata is the
        /// data-version map plus any extra entries, decorated by the battle network service, and on
        /// success the created match is stored in activeMatches before the caller's handler runs.
        /// </summary>
        private void CreateMatch(MatchType matchType, string mapId, string opponentId, string templateId, MatchOperationSuccessHandler onSuccess, 
            MatchOperationFailureHandler onFailure, MatchSettingsVO settings, Dictionary<string, string> additionalMetaData = null)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            Dictionary<string, string> metadata = matchDataController.GetMatchDataVersions();

            if (additionalMetaData != null) {
                // Union works on whole key/value pairs, so an identical pair in both maps
                // collapses into one. A key shared with different values would reach ToDictionary
                // twice and make it throw, so extra keys must not clash with the version keys.
                metadata = metadata.Union(additionalMetaData).ToDictionary(k => k.Key, v => v.Value);
            }

            // The debug metadata step runs on the merged map, so its additions travel with the
            // create request.
            battleNetworkService.SetupDebugMetadata(metadata);

            CreateMatchRequestVO request = new CreateMatchRequestVO(matchType, mapId, opponentId, settings, metadata, templateId);
            request.onSuccess = responseVO =>
            {
                MatchVO match = responseVO.matches.Last();

                // always update the matches, get a fresh copy and have it return an error if needed
                activeMatches.Update(match);

                onSuccess(match);
            };

            request.onFailure = responseVO =>
            {
                onFailure(responseVO.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /**
         * Operation to update the match's match setting.
         *
         */
        public void UpdateMatchSettings(MatchVO match, string settings, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            // Sends new settings as an "update-append" command with the current user as next
            // player, reusing the match's turn actions and final snapshot. The update sequence is
            // read from the stored copy rather than from the argument, so the sequence reflects
            // the latest known server state.
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            // Assumes the match is in activeMatches; the stored copy's update_sequence is read
            // below.
            MatchVO storedMatch = GetMatchById(match.match_id);

            string cur_player = userModel.id;
            UpdateMatchRequestVO request = new UpdateMatchRequestVO(match.match_id, match.turn_actions, match.final_snapshot, cur_player, settings);
            // The server compares this sequence with its own to reject updates based on an
            // outdated copy of the match.
            request.update_sequence = storedMatch.update_sequence;
            request.cmds = new List<string>() { "update-append" };
            request.onSuccess = response =>
            {
                MatchVO updatedMatch = response.matches.Last();

                // always update the matches, get a fresh copy and have it return an error if needed
                activeMatches.Update(updatedMatch);

                onSuccess(updatedMatch);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Writes loadout metadata without taking a turn: the "update-metadata-outofturn" command
        /// keeps the current turn owner, while nextPlayer is sent separately.
        /// </summary>
        public void UpdatePlayerMatchSettings(string matchId, string nextPlayer, Dictionary<string, string> loadout, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchVO match = GetMatchById(matchId);
            UpdateMatchRequestVO request = new UpdateMatchRequestVO(match.match_id, match.turn_actions, match.final_snapshot, match.current_turn_id, null);
            // A fresh dictionary copy is sent, so later changes to the caller's loadout map do not
            // alter the request.
            request.add_metadata = new Dictionary<string, string>(loadout);
            request.update_sequence = match.update_sequence;
            request.next_player_id = nextPlayer;
            request.cmds = new List<string>() { "update-metadata-outofturn" };
            request.onSuccess = response =>
            {
                MatchVO updatedMatch = response.matches.Last();

                // always update the matches, get a fresh copy and have it return an error if needed
                activeMatches.Update(updatedMatch);

                onSuccess(updatedMatch);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Applies the inventory part of a match response: new and updated items are added to the
        /// cache, and deleted items are removed by id. Any of the three lists may be null and is
        /// then skipped.
        /// </summary>
        private void HandleInventoryChanges(MatchResponseVO response)
        {
            if (response.inventory_items != null)
            {
                inventoryService.AddItemsToCache(response.inventory_items);
            }
            if (response.updated_inventory_items != null)
            {
                inventoryService.AddItemsToCache(response.updated_inventory_items);
            }
            if (response.deleted_inventory_items != null)
            {
                inventoryService.RemoveInventoryItemsById(response.deleted_inventory_items.Select(i => i.item_id).ToList());
            }
        }

        /// <summary>
        /// Main turn-submission call. It fails through the handler, without a request, when the
        /// match is not in activeMatches. On success, inventory changes are applied before the
        /// match is refreshed and passed on.
        /// </summary>
        public void UpdateMatch(string matchId, string finalSnapshot, string turnActions, string nextPlayerId,
            Dictionary<string, string> addMeta, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure, Dictionary<string, string> removeMeta = null)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchVO storedMatch = GetMatchById(matchId);
            if (storedMatch == null) {
                String error = "Match don't exist: " + matchId;
                onFailure(error);
                return;
            }

            UpdateMatchRequestVO request = new UpdateMatchRequestVO(matchId, turnActions, finalSnapshot, nextPlayerId, null);
            request.add_metadata = addMeta;
            request.remove_metadata = removeMeta;
            // Optimistic concurrency: the server accepts the update only if this matches its
            // current sequence for the match.
            request.update_sequence = storedMatch.update_sequence;
            request.onSuccess = response =>
            {
                HandleInventoryChanges(response);

                MatchVO updatedMatch = response.matches.Last();

                // always update the matches, get a fresh copy and have it return an error if needed
                activeMatches.Update(updatedMatch);

                onSuccess(updatedMatch);
            };

            request.onFailure = response =>
            {
                // On a sequence mismatch the response still carries the server's latest match;
                // storing it means the next attempt sends the current sequence instead of failing
                // again.
                if (response.IsInvalidUpdateSequence()) {
                    MatchVO updatedMatch = response.matches.Last();
                    activeMatches.Update(updatedMatch);
                }

                // This failure path passes return_code where the other operations pass
                // return_info.
                onFailure(response.return_code);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Buys an unlock for a match with the given payment map, using the "purchase-unlock"
        /// command. The success handler receives the refreshed match, the new currency balance and
        /// the server return code.
        /// </summary>
        public void UnlockMatch(string matchId, Dictionary<string, int> payment, MatchUnlockSuccessHandler onSuccess,
            MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            // Progress text is shown for the whole request and reset in onComplete, which is set
            // for both outcomes, unlike onSuccess and onFailure alone.
            messageService.SetNetworkProgressText("SKIRMISH_UNLOCK_TITLE", "SKIRMISH_UNLOCK_DESCRIPTION");

            MatchVO storedMatch = GetMatchById(matchId);
            UpdateMatchRequestVO request = new UpdateMatchRequestVO(matchId, payment);
            request.cmds = new List<string>() { "purchase-unlock" };
            request.progressHandlingTime = 5000;
            request.update_sequence = storedMatch.update_sequence;
            request.onSuccess = response =>
            {
                MatchVO updatedMatch = response.matches.Last();

                // always update the matches, get a fresh copy and have it return an error if needed
                activeMatches.Update(updatedMatch);

                onSuccess(updatedMatch, response.currency_balance, response.return_code);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            request.onComplete = response =>
            {
                messageService.SetNetworkProgressText(null, null, null);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Ends a match on the server with the given state, winner and surrender flag. On success,
        /// inventory changes are applied and the server's copy is moved to the archive before the
        /// handler gets it together with balance and inventory lists.
        /// </summary>
        public void CompleteMatch(string matchId, MatchServerState serverState, string winnerId, bool isSurrender, CompleteMatchOperationSuccessHandler onSuccess,
            MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchVO storedMatch = GetMatchById(matchId);

            CompleteMatchRequestVO request = new CompleteMatchRequestVO(matchId, serverState, winnerId, isSurrender);
            request.update_sequence = storedMatch.update_sequence;
            request.onSuccess = responseVO =>
            {
                HandleInventoryChanges(responseVO);

                // The response may hold several matches, so the one with this id is found by id
                // rather than by position.
                MatchVO updatedMatch = responseVO.matches.Find(m => m.match_id == matchId);

                ArchiveMatch(updatedMatch);

                onSuccess(updatedMatch, responseVO.currency_balance, responseVO.inventory_items,
                    responseVO.updated_inventory_items);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Fetches the finished match again, then clears its notifications and archives it. The
        /// name describes the outcome: the request itself is a plain get.
        /// </summary>
        public void AcknowledgeMatch(string matchId, CompleteMatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            GetMatchRequestVO request = new GetMatchRequestVO(new List<string>() { matchId });
            request.onSuccess = response =>
            {
                HandleInventoryChanges(response);

                // The single requested match is taken as the last entry of the response.
                MatchVO match = response.matches.Last();

                notificationService.RemoveNotificationsForMatch(match);

                ArchiveMatch(match);

                onSuccess(match, response.currency_balance, response.inventory_items, response.updated_inventory_items);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Merges externally obtained matches into the active collection without contacting the
        /// server.
        /// </summary>
        public void UpdateMatchCollection(List<MatchVO> updatedMatches)
        {
            activeMatches.Update(updatedMatches);
        }

        /// <summary>
        /// Checks activeMatches only; archived ids return false.
        /// </summary>
        public bool MatchExists(string id)
        {
            return activeMatches.Contains(id);
        }

        public List<MatchVO> GetMatchesByType(MatchType type)
        {
            return activeMatches.GetMatches().Where(vo => vo.match_type.Equals(type.id)).ToList();
        }

        /// <summary>
        /// Uses IsMatchYourTurn, so completed matches of the type are included even when it is the
        /// opponent's turn.
        /// </summary>
        public List<MatchVO> GetMatchesOfTypeWithYourTurn(string matchType)
        {
            return activeMatches.GetMatches().Where(match => IsMatchOfTypeYourTurn(match, matchType)).ToList();
        }

        /// <summary>
        /// The negation of IsMatchYourTurn excludes any match won or surrendered, whoever's turn it
        /// was.
        /// </summary>
        public List<MatchVO> GetMatchesOfTypeWithTheirTurn(string matchType)
        {
            return activeMatches.GetMatches().Where(match => !IsMatchYourTurn(match) && match.match_type == matchType).ToList();
        }

        /// <summary>
        /// Completed matches are removed here because IsMatchYourTurn counts them as the user's
        /// turn.
        /// </summary>
        public List<MatchVO> GetPvpMatchesWithYourTurn()
        {
            return GetMatchesOfTypeWithYourTurn(MatchType.PVP.id).Where(match => !IsMatchCompleted(match)).ToList();
        }

        public List<MatchVO> GetPvpMatchesWithOpponentTurn()
        {
            return GetMatchesOfTypeWithTheirTurn(MatchType.PVP.id).Where(match => !IsMatchCompleted(match)).ToList();
        }

        /// <summary>
        /// Produces PVP matches awaiting the user, oldest update first, followed by every CPU match
        /// in the same order whatever its turn state; the two groups are sorted separately, not
        /// merged.
        /// </summary>
        public List<MatchVO> GetNonSkirmishMatchesWithYourTurn()
        {
            List<MatchVO> matches = GetMatchesOfTypeWithYourTurn(MatchType.PVP.id)
                .Where(match => !IsMatchCompleted(match)).OrderBy(match => match.date_updated).ToList();
            matches.AddRange(GetCpuMatches().OrderBy(m => m.date_updated).ToList());
            return matches;
        }

        public List<MatchVO> GetNonSkirmishMatchesWithTheirTurn()
        {
            return GetMatchesOfTypeWithTheirTurn(MatchType.PVP.id).Where(match => !IsMatchCompleted(match)).OrderBy(match =>  match.date_updated).ToList();
        }

        public List<MatchVO> GetCompletedAndArchivedMatches()
        {
            return new List<MatchVO>();
        }

        /// <summary>
        /// Counts active PVP and CPU matches in a state MatchServerState.IsComplete accepts;
        /// archived matches do not count.
        /// </summary>
        public int GetCompletedMatchesCount()
        {
            return activeMatches.GetMatches().Count(m => MatchServerState.IsComplete(m.state) && (m.match_type == MatchType.PVP.id || m.match_type == MatchType.CPU.id));
        }

        /// <summary>
        /// A skirmish is any active match whose metadata has the skirmish scenario key and whose
        /// state is initiating or in progress.
        /// </summary>
        public List<MatchVO> GetSkirmishMatches()
        {
            return activeMatches.GetMatches().Where(match => match.metadata != null &&
               match.metadata.ContainsKey(MissionVO.SKIRMISH_SCENARIO_META_KEY) &&
               (match.state == MatchServerState.INITIATING.id || match.state == MatchServerState.INPROGRESS.id)).ToList();
        }

        /// <summary>
        /// Returns the first active match carrying the FTUE metadata key, or null when none has it.
        /// </summary>
        public MatchVO FtueMatch()
        {
            // Like the other filters this one checks metadata for null.
            return activeMatches.FirstOrDefault(match => match.metadata != null && match.metadata.ContainsKey(MissionVO.MATCH_FTUE));
        }

        /// <summary>
        /// Selects active matches whose metadata contains MissionVO's practice-mode key.
        /// </summary>
        public List<MatchVO> GetPracticeMatches()
        {
            List<MatchVO> matchVOs = new List<MatchVO>();

            foreach (MatchVO matchVO in activeMatches.GetMatches())
            {
                if (matchVO.metadata != null && matchVO.metadata.ContainsKey(MissionVO.PRACTICE_MODE_META_KEY))
                {
                    matchVOs.Add(matchVO);
                }
            }

            return matchVOs;
        }

        private IEnumerable<MatchVO> GetCpuMatches()
        {
            return activeMatches.GetMatches().Where(match => match.match_type == MatchType.CPU.id);
        }

        public bool IsMatchOfTypeYourTurn(MatchVO match, string matchType)
        {
            return IsMatchYourTurn(match) && match.match_type == matchType;
        }

        /// <summary>
        /// matchIdToExclude lets a caller count other waiting PVP matches while leaving out the one
        /// on screen.
        /// </summary>
        public bool IsMatchPVPAndYourTurn(MatchVO match, string matchIdToExclude)
        {
            return IsMatchYourTurn(match) && match.match_type == MatchType.PVP.id && match.match_id != matchIdToExclude;
        }

        /// <summary>
        /// A match is synchronous when it is PVP or has the AI metadata key; unknown ids log a
        /// warning and return false.
        /// </summary>
        public bool IsMatchSync(string matchId)
        {
            if (!activeMatches.Contains(matchId))
            {
                Logger.Warn("Trying to check a match sync for match that doesn't exist: " +
                            matchId);
                return false;
            }

            MatchVO match = activeMatches[matchId];
            return match.metadata.ContainsKey(PVP_AI_META_KEY) || match.match_type == MatchType.PVP.id;
        }

        /// <summary>
        /// True only for PVP matches against a human, which is a PVP match without the AI key.
        /// </summary>
        public bool IsMatchNonAISync(MatchVO match)
        {
            return !match.metadata.ContainsKey(PVP_AI_META_KEY) && match.match_type == MatchType.PVP.id;
        }

        /// <summary>
        /// Example: a match whose current_turn_id is another player's id but whose state is
        /// COMPLETED_VICTORY still returns true, so finished matches surface as needing the user's
        /// attention.
        /// </summary>
        public bool IsMatchYourTurn(MatchVO match)
        {
            return match.current_turn_id == userModel.id || (match.state != null
                                                             && (match.state == MatchServerState.COMPLETED_SURRENDER.id || match.state == MatchServerState.COMPLETED_VICTORY.id));
        }

        public bool IsMatchArchived(MatchVO match)
        {
            return archivedMatches.Contains(match.match_id);
        }

        /// <summary>
        /// Only victory and surrender count here; a declined match is tested separately by
        /// IsMatchDeclined.
        /// </summary>
        public bool IsMatchCompleted(MatchVO match)
        {
            return match.state == MatchServerState.COMPLETED_VICTORY.id
                   || match.state == MatchServerState.COMPLETED_SURRENDER.id;
        }

        public bool IsMatchDeclined(MatchVO match)
        {
            return match.state == MatchServerState.COMPLETED_DECLINED.id;
        }

        /// <summary>
        /// Two turns make one day, counting from 1: turns 0 and 1 give day 1 (0/2 = 0 and 1/2 = 0.5
        /// both floor to 0), and turn 3 gives 1.5, floored to 1, so day 2.
        /// </summary>
        public int Day(int currentTurn)
        {
            return Mathf.FloorToInt((float)currentTurn / 2) + 1;
        }

        /// <summary>
        /// Active matches are checked first; the archive is searched only when includeArchived is
        /// true, and null comes back when neither collection has the id.
        /// </summary>
        public MatchVO GetMatchById(string matchId, bool includeArchived = false)
        {
            if (activeMatches.Contains(matchId))
            {
                return activeMatches[matchId];
            }

            return includeArchived ? (archivedMatches.Contains(matchId) ? archivedMatches[matchId] : null) : null;
        }

        /// <summary>
        /// Returns the first player whose id differs from the user's, or null if every player is
        /// the user.
        /// </summary>
        public PlayerVO Opponent(MatchVO match)
        {
            foreach (PlayerVO player in match.players)
            {
                if (player.id != userModel.id)
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans metadata keys for one containing both the user's id and the score suffix and
        /// returns its value as stored. Example: with user id "u1" the key "u1_score" mapped to
        /// "40" gives "40". Matching is by substring, so the first matching key in dictionary order
        /// wins; without metadata or a match the result is "0".
        /// </summary>
        public string YourPoints(MatchVO match)
        {
            if (match.metadata == null) return "0";
            foreach (string key in match.metadata.Keys)
            {
                if (key.Contains(userModel.id))
                {
                    if (key.Contains(SCORE_KEY_SUFFIX))
                    {
                        return match.metadata[key];
                    }
                }
            }

            return "0";
        }

        /// <summary>
        /// Same substring search as YourPoints, keyed on the opponent's id found through Opponent.
        /// </summary>
        public string OpponentPoints(MatchVO match)
        {
            if (match.metadata == null) return "0";
            PlayerVO opponentPlayer = Opponent(match);
            foreach (string key in match.metadata.Keys)
            {
                if (key.Contains(opponentPlayer.id))
                {
                    if (key.Contains(SCORE_KEY_SUFFIX))
                    {
                        return match.metadata[key];
                    }
                }
            }

            return "0";
        }

        /// <summary>
        /// For PVP it takes the other of the first two players and compares that id with the
        /// "UNKNOWN" placeholder; non-PVP matches always count as known.
        /// </summary>
        public bool IsOpponentKnown(MatchVO match)
        {
            if (MatchType.PVP.id == match.match_type)
            {
                string opponentPlayer = userModel.id == match.players[0].id ? match.players[1].id : match.players[0].id;

                return opponentPlayer != "UNKNOWN";
            }

            return true;
        }

        public bool IsCurrentUserWinner(MatchVO match)
        {
            return match.winner_id == userModel.id;
        }

        /// <summary>
        /// Only invites matter here: they set the flag that makes the next processed match
        /// notification show the invite popup.
        /// </summary>
        private void OnNotifications(NotificationType notifType, List<string> items)
        {
            if (notifType == NotificationType.INVITE)
            {
                pendingInvite = true;
            }
        }

        /// <summary>
        /// Processes pushed match updates keyed by match id. The current synchronous PVP match is
        /// dropped first so it is not reloaded mid-game. Entries that carry a serialised
        /// "match_object" are handled locally; only the remaining ids are fetched from the server,
        /// and each returned match goes through the same handler.
        /// </summary>
        private void OnMatchNotifications(Dictionary<string, Dictionary<string, string>> matchIdAndMetadata)
        {
            if (matchIdAndMetadata == null || matchIdAndMetadata.Count == 0)
            {
                Logger.Error("No matches retrieved");
                return;
            }

            //check if theres a current match
            // dont load pvp matches during a match
            if (currentMatchService.HasCurrentMatch() && currentMatchService.IsPVPSyncMatch())
            {
                // Removing the current match's id ensures neither the local handling nor the
                // server fetch below touches it.
                matchIdAndMetadata.Remove(currentMatchService.currentMatch.id);
                Logger.Debug("Dont load pvp matches!");
            }

            // Nothing is left once the current match was the only entry, so no request is sent.
            if (matchIdAndMetadata.Count == 0)
            {
                return;
            }

            // Handled ids are gathered and removed after the loop, because the dictionary cannot
            // change while it is being enumerated.
            List<string> completedMatchIds = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> kvp in matchIdAndMetadata)
            {
                string matchJson;
                if (kvp.Value.TryGetValue("match_object", out matchJson))
                {
                    // A payload that deserialises to null keeps its id in the map, so that match
                    // is fetched from the server instead.
                    MatchVO match = JsonConvert.DeserializeObject<MatchVO>(matchJson);
                    if (match != null)
                    {
                        HandleMatchNotification(match);
                        completedMatchIds.Add(kvp.Key);
                    }
                }
            }

            foreach (string matchId in completedMatchIds)
            {
                matchIdAndMetadata.Remove(matchId);
            }

            // When every entry had an embedded match, no server round trip is needed.
            if (matchIdAndMetadata.Count == 0)
            {
                return;
            }

            // Only ids without a usable embedded match are requested.
            GetMatchRequestVO request = new GetMatchRequestVO(matchIdAndMetadata.Keys.ToList());
            request.onSuccess = response =>
            {
                if (response.matches != null && response.matches.Count > 0)
                {
                    // Every returned match is handled, since several ids may be requested.
                    foreach (MatchVO match in response.matches.ToList())
                    {
                        HandleMatchNotification(match);
                    }
                }

            };

            // A failed fetch is only logged; those matches stay as they were until a later
            // refresh.
            request.onFailure = response =>
            {
                Logger.Error(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Routes a single incoming match by state: declined matches are deleted on the server,
        /// completed ones are handed to acknowledgement through a signal, and any other state
        /// replaces the active copy. A pending invite is shown against whichever match passes
        /// through first.
        /// </summary>
        private void HandleMatchNotification(MatchVO matchVO)
        {
            matchSettingsFactory.SanityCheckMatchSettings(matchVO);

            // The delete result needs no action on success, so the success handler is empty and
            // failures go to the error log.
            if (IsMatchDeclined(matchVO))
            {
                DeleteMatch(matchVO.match_id,
                    matchDeleted =>
                    {
                    }, Logger.Error);
            }
            else if (IsMatchCompleted(matchVO))
            {
                // Acknowledgement goes through the signal instead of calling AcknowledgeMatch
                // directly, leaving the follow-up to whatever handles that signal.
                acknowledgeMatchSignal.Dispatch(matchVO.match_id);
            }
            else
            {
                activeMatches.Update(matchVO);
            }

            // Runs for every state, so the invite popup may be shown for a declined or completed
            // match too.
            if (pendingInvite)
            {
                showDirectInviteNotificationSignal.Dispatch(matchVO);
                pendingInvite = false;
            }
        }

        private void OnRewadsReceived(RewardData rewardData)
        {
            this.rewardData = rewardData;
        }

        /// <summary>
        /// Read-write access to the reward payload last stored by OnRewadsReceived; callers may
        /// also set or clear it.
        /// </summary>
        public RewardData matchRewardData { get { return this.rewardData; } set { this.rewardData = value; } }

        /// <summary>
        /// Runs two maintenance passes over active matches: PVP matches lacking settings get
        /// default settings sent to the server, and PVP matches that are finished but still marked
        /// as AI are removed locally and then deleted on the server.
        /// </summary>
        public void ValidateExistingMatches()
        {
            ValidateMatches(activeMatches.GetMatches());

            //Check for stale pvp matches, these are matches that are finished but the client never
            //received this news due to issues with either FB or Turbo. The result is a ghost match
            //hanging around on the UI until it gets clean up in the background.
            List<MatchVO> matches = GetMatchesByType(MatchType.PVP);
            // The PVP list is a separate copy built by GetMatchesByType, so removing from
            // activeMatches inside this loop is safe for the enumeration.
            foreach (var match in matches)
            {
                if (IsMatchInvalid(match))
                {
                    // Local removal happens before the server confirms, so the ghost match leaves
                    // the UI at once.
                    activeMatches.Remove(match.match_id);
                    DeleteMatch(match.match_id,
                    matchDeleted =>
                    {
                    }, Logger.Error);
                }
            }
        }

        /// <summary>
        /// Fills in settings for PVP matches whose match_settings is null or empty, using the
        /// default settings of each match's map.
        /// </summary>
        private void ValidateMatches(IEnumerable<MatchVO> matchesToValidate)
        {
            List<MatchVO> matches = matchesToValidate.Where(m => m.match_type == MatchType.PVP.id && String.IsNullOrEmpty(m.match_settings)).ToList();

            foreach (MatchVO match in matches)
            {
                // Both lookups index the providers directly with no existence check, so each
                // match's map and that map's default settings must be present.
                MapVO map = mapData[match.map_id];
                MatchSettingsVO settings = new MatchSettingsVO(matchSettingsData[map.default_settings_id]);
                // Each affected match sends its own request, and successes are written back to
                // activeMatches.
                UpdateMatchSettings(match, JsonConvert.SerializeObject(settings),
                    updated =>
                    {
                        activeMatches.Update(updated);
                    }, error =>
                    {
                        Logger.Error(error);
                    });
            }
        }

        /// <summary>
        /// Stale means the state counts as complete while the AI marker is still present in the
        /// metadata.
        /// </summary>
        private bool IsMatchInvalid(MatchVO match)
        {
            return MatchServerState.IsComplete(match.state) && match.metadata != null && match.metadata.ContainsKey(PVP_AI_META_KEY);
        }

        /// <summary>
        /// Deletes on the server, then removes the locally stored copy and passes it to onSuccess.
        /// The lookup happens inside the success callback, after the server has replied, so it
        /// reflects activeMatches at that moment; with no local copy, onFailure reports that the
        /// deleted match was not returned.
        /// </summary>
        public void DeleteMatch(string matchId, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            DeleteMatchRequestVO request = new DeleteMatchRequestVO(matchId);
            request.onSuccess = responseVO =>
            {
                MatchVO matchVO = GetMatchById(matchId);
                if (matchVO != null)
                {
                    activeMatches.Remove(matchVO);

                    onSuccess(matchVO);
                }
                else
                {
                    activeMatches.Remove(matchVO);
                    onFailure("Server did not return deleted match");
                }
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Declines by completing the match with the declined state and no winner. A match missing
        /// locally fails through the handler without any request.
        /// </summary>
        public void DeclineMatch(string matchId, MatchOperationSuccessHandler onSuccess, MatchOperationFailureHandler onFailure)
        {
            if (onSuccess == null)
            {
                throw new ArgumentNullException("onSuccess");
            }

            if (onFailure == null)
            {
                throw new ArgumentNullException("onFailure");
            }

            MatchVO matchVO = GetMatchById(matchId);
            if (matchVO == null)
            {
                onFailure(string.Format("Couldn't find match with ID '{0}'", matchId));
                return;
            }

            CompleteMatchRequestVO request = new CompleteMatchRequestVO(matchVO.match_id, MatchServerState.COMPLETED_DECLINED, null, false);
            request.update_sequence = matchVO.update_sequence;
            request.onSuccess = responseVO =>
            {
                // The server's updated copy is archived, while onSuccess below receives the local
                // copy taken before the request.
                MatchVO updatedMatch = responseVO.matches.Find(m => m.match_id == matchVO.match_id);

                ArchiveMatch(updatedMatch);
                onSuccess(matchVO);
            };

            request.onFailure = response =>
            {
                onFailure(response.return_info);
            };

            networkService.ExecuteRequest(request);
        }

        /**
         * Removes completed matches from the active list, adds them to archived list and dispatches a signal
         * so other classes can act on this process.
         **/
        private void ArchiveMatch(MatchVO match)
        {
            // The COMPLETE signal is dispatched only after the match has left activeMatches, so
            // listeners no longer see it among the active matches.
            activeMatches.Remove(match);

            matchOperationSignal.Dispatch(OperationType.COMPLETE, match);

            // Checking by id first keeps a match archived twice, for example by both completion
            // and acknowledgement, from appearing twice in the archive.
            if (!archivedMatches.Contains(match.match_id))
            {
                archivedMatches.Add(match);
            }
        }
    }
}
