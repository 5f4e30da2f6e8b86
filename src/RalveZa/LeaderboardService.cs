/*
 * Fetches leaderboard scores from the server, caches them per leaderboard type, and exposes the
 * player's claimable leaderboard prize through the quest service. The list of active leaderboard
 * ids is fetched once and reused unless a refresh forces a server fetch. Local leaderboard
 * definitions from the data provider are filtered by those ids and keyed by type. Score pages are
 * requested per type: the first page replaces the cached model, and later pages are merged into
 * it. Each cached model's hasRequest flag marks an in-flight request. Reward and reset
 * notifications are relayed to the badge service and the reset signal.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.promise.impl;

namespace RalveZa
{
    /// <summary>
    /// Leaderboard Service
    /// 
    /// Service to retrieve leaderboard data from the server
    /// </summary>
    public class LeaderboardService : ILeaderboardService
    {
        //Id sent to server
        public static string LEADERBOARD_TYPE_SEASON = "season";
        public static string LEADERBOARD_TYPE_RANKED = "ranked";
        public static string LEADERBOARD_TYPE_CASUAL = "casual";

        /// <summary>
        /// The presence of this metadata key asks the server for the available leaderboard ids
        /// instead of scores; only GetLeaderboardTypes sends it.
        /// </summary>
        private static Dictionary<string, string> RETRIEVE_LEADERBOARD_TYPES_META = new Dictionary<string, string > { { "get-available-leaderboard-ids", string.Empty } };
        /// <summary>
        /// Scope sent when additional scores must also include the current player's rank.
        /// </summary>
        private static List<string> MY_RANK_SCOPE_ID = new List<string> { "myrank" };

        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IOperationExecutor executor { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IQuestService questService { get; set; }
        [Inject]
        public IBadgesService badgesService { get; set; }
        [Inject]
        public IProductService productService { get; set; }
        [Inject]
        public NotificationServiceSignal notificationServiceSignal { get; set; }
        [Inject]
        public LeaderboardResetSignal leaderboardResetSignal { get; set; }
        [Inject]
        public ILoginCalendarService loginCalendarService { get; set; }
        [Inject]
        public ILeaderboardDataProvider leaderboardData { get; set; }

        /// <summary>
        /// When true, GetLeaderboard reads scores from the inventory's LEADERBOARD category instead
        /// of the network.
        /// </summary>
        private bool useTestData = false;

        //Server processes these requests in order so only one outstanding request at a time is okay.
        private string currentType;
        /// <summary>
        /// Used only by the test-data path. OnItemRetrieved clears it after a successful delivery.
        /// </summary>
        private LeaderboardRetrievedHandler currentHandler;
        //Cached leaderboards. A player may request orderings/scopes with this data.
        private Dictionary<string, LeaderboardModel> leaderboards = new Dictionary<string, LeaderboardModel>();
        /// <summary>
        /// Leaderboard definitions keyed by type. The dictionary is rebuilt from the active ids on
        /// every refresh and on every successful score response.
        /// </summary>
        private Dictionary<string, LeaderboardVO> leaderboardVOs = new Dictionary<string, LeaderboardVO>();
        /// <summary>
        /// Stays empty until a types request succeeds. While it is empty, GetLeaderboardTypes goes
        /// to the server, and the default and cached lookups log an error and return nothing.
        /// </summary>
        private List<string> activeLeaderboardIds = new List<string>();
        private bool isInitialized;

        /// <summary>
        /// Holds the caller's handler while a prize redemption is in flight; it is cleared once the
        /// redemption completes.
        /// </summary>
        private LeaderboardPrizeClaimHandler currentQuestHandler;

        [PostConstruct]
        public void PostConstruct()
        {
            RegisterListeners();
        }

        /// <summary>
        /// Leaderboards are fetched only when the first-time flow is complete or skipped by game
        /// properties; otherwise nothing is fetched and isInitialized stays false.
        /// </summary>
        public void Init()
        {
            if (inventoryService.isFtueComplete ||
                GameProperties.skipFtue ||
                GameProperties.skipTutorials
               )
            {
                isInitialized = true;
                RefreshActiveLeaderboards();
            }
        }

        /// <summary>
        /// Chains two asynchronous steps: it loads the local leaderboard definitions, then the
        /// active ids, which come from the cache unless forceServerFetch is set. The returned
        /// promise and the optional handler both receive the same filtered dictionary. For example,
        /// definitions of types season, ranked and casual, with only the season and casual ids
        /// active, yield a dictionary with the keys season and casual.
        /// </summary>
        public Promise<Dictionary<string, LeaderboardVO>> RefreshActiveLeaderboards(LeaderboardRefreshHandler handler = null, bool forceServerFetch = false)
        {
            Promise<Dictionary<string, LeaderboardVO>> refreshedLeaderboardPromise = new Promise<Dictionary<string, LeaderboardVO>>();
            leaderboardData.GetLeaderboardData().Then((ldbdData) =>
            {
                GetLeaderboardTypes(forceServerFetch).Then(leaderboardIds =>
                {
                    if (leaderboardIds.Count > 0)
                    {
                        // Keys come from each definition's type, not its id, so two active
                        // definitions sharing a type would make ToDictionary throw.
                        leaderboardVOs = ldbdData.Where(lvo => leaderboardIds.Contains(lvo.id)).ToDictionary(kv => kv.type, kv => kv);
                        LeaderboardVO seasonVo = null;
                        leaderboardVOs.TryGetValue(LEADERBOARD_TYPE_SEASON, out seasonVo);
                        LeaderboardVO casualVo = null;
                        leaderboardVOs.TryGetValue(LEADERBOARD_TYPE_CASUAL, out casualVo);
                        // Prize products are cached from the casual and season definitions, and
                        // the season definition, which may be null, initializes the login
                        // calendar.
                        CacheLeaderboardPrizes(casualVo, seasonVo);
                        loginCalendarService.Init(seasonVo);
                    }
                    else
                    {
                        leaderboardVOs = new Dictionary<string, LeaderboardVO>();
                    }

                    refreshedLeaderboardPromise.Dispatch(leaderboardVOs);
                    if (handler != null)
                    {
                        handler(leaderboardVOs);
                    }
                });
            });

            return refreshedLeaderboardPromise;
        }

        /// <summary>
        /// Collects the "reward" value of every reward_ids entry, the first board's before the
        /// second's, and hands the list to the product service to cache. A null board or a null
        /// reward list adds nothing, and an entry without a "reward" key throws.
        /// </summary>
        private void CacheLeaderboardPrizes(LeaderboardVO strikesVo, LeaderboardVO calendarVo)
        {
            List<string> rewards = new List<string>();

            if(strikesVo != null && strikesVo.reward_ids != null)
            {
                foreach(Dictionary<string, string> reward in strikesVo.reward_ids)
                {
                    rewards.Add(reward["reward"]);
                }
            }

            if (calendarVo != null && calendarVo.reward_ids != null)
            {
                foreach (Dictionary<string, string> reward in calendarVo.reward_ids)
                {
                    rewards.Add(reward["reward"]);
                }
            }

            if(productService != null)
            {
                productService.CacheProductEntries(rewards);
            }
        }

        private void RegisterListeners()
        {
            notificationServiceSignal.AddListener(OnNoficationReceived);
        }

        public Promise<List<string>> GetLeaderboardTypes(bool forceServerfetch = false)
        {
            Promise<List<string>> leaderboardTypesPromise = new Promise<List<string>>();
            // Cached ids are returned at once. An empty server answer leaves the cache empty, so
            // each later call asks the server again.
            if (activeLeaderboardIds.Count > 0 && !forceServerfetch)
            {
                leaderboardTypesPromise.Dispatch(activeLeaderboardIds);
            }
            else
            {
                GetLeaderboardRequestVO requestVO = new GetLeaderboardRequestVO();
                requestVO.metadata = RETRIEVE_LEADERBOARD_TYPES_META;
                requestVO.onSuccess = responseVO =>
                {
                    // Replaces the cached ids with the server's list, which later calls reuse
                    // unless they force a fetch.
                    activeLeaderboardIds = responseVO.available_leaderboard_ids;
                    leaderboardTypesPromise.Dispatch(activeLeaderboardIds);
                };
                requestVO.onFailure = responseVO =>
                {
                    string failError = "Leaderboard types could not be retrieved: " + responseVO.error;
                    Logger.Error(failError);
                    leaderboardTypesPromise.ReportFail(new System.Exception(failError));
                };

                networkService.ExecuteRequest(requestVO);
            }

            return leaderboardTypesPromise;
        }

        /// <summary>
        /// Reward notifications only refresh the known badges, and refresh notifications forward
        /// the item list through the reset signal. Other notification types are ignored.
        /// </summary>
        private void OnNoficationReceived(NotificationType notifType, List<string> items)
        {
            if(notifType == NotificationType.LEADERBOARD_REWARD)
            {
                badgesService.UpdateKnownBadges();
            }
            else if(notifType == NotificationType.LEADERBOARD_REFRESH)
            {
                leaderboardResetSignal.Dispatch(items);
            }
        }

        //Returns first leaderboard found. Null if initial request on game load failed.
        public LeaderboardModel GetCachedLeaderboard()
        {
            if(activeLeaderboardIds.Count == 0)
            {
                Logger.Error("No leaderboards found to get cached!");
                return null;
            }
            else
            {
                return GetCachedLeaderboard(activeLeaderboardIds[0]);
            }
        }

        //Returns first leaderboard found for a particular type.
        public LeaderboardModel GetCachedLeaderboard(string type)
        {
            // Returns null when no scores for that type have been received yet.
            if(leaderboards.ContainsKey(type))
            {
                return leaderboards[type];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// When no ids are known yet, they are fetched first. Each active id is then requested
        /// separately, so the handler is called once per leaderboard as each response arrives.
        /// </summary>
        public void GetAllLeaderboards(LeaderboardRetrievedHandler onLeaderboardRetrieved)
        {
            if (activeLeaderboardIds.Count == 0)
            {
                GetLeaderboardTypes().Then((lb) =>
                {                    
                    GetAllLeaderboardsInternal(onLeaderboardRetrieved);
                });
            }
            else
            {
                GetAllLeaderboardsInternal(onLeaderboardRetrieved);
            }
        }

        private void GetAllLeaderboardsInternal(LeaderboardRetrievedHandler onLeaderboardRetrieved)
        {
            foreach (string type in activeLeaderboardIds)
            {
                GetInitialLeaderboardScores(type, onLeaderboardRetrieved);
            }
        }

        /// <summary>
        /// Requests the first active id's leaderboard. With no ids known, it logs an error and
        /// returns without calling the handler.
        /// </summary>
        public void GetDefaultLeaderboard(LeaderboardRetrievedHandler onLeaderboardRetrieved)
        {
            if (activeLeaderboardIds.Count == 0)
            {
                Logger.Error("No default leaderboard found to get!");
                return;
            }

            GetInitialLeaderboardScores(activeLeaderboardIds[0], onLeaderboardRetrieved);
        }

        //Refreshes scores for given leaderboard with first scores.
        public void GetInitialLeaderboardScores(string leaderboardType, LeaderboardRetrievedHandler onLeaderboardRetrieved)
        {
            //Initial request should return the default scope + user included (server picks the best scope automatically).
            GetLeaderboardRequestVO requestVO = new GetLeaderboardRequestVO(
                leaderboardType: leaderboardType,
                scopeIds: new List<string>(),
                offsetIndex: 0,
                maxScores: 0
            );

            GetLeaderboard(requestVO, onLeaderboardRetrieved);
        }

        /// <summary>
        /// Needs a model already cached for leaderboardType, because the dictionary lookup throws
        /// otherwise. The server offset is the stored row key of the first or last ordered score.
        /// For example, with ten cached scores and lowerRank false, index 9 is used, and its row
        /// key, say 40, becomes the offset. count is passed as the maximum number of scores, -1 by
        /// default.
        /// </summary>
        public void GetAdditionalLeaderboardScores(string leaderboardType, LeaderboardRetrievedHandler onLeaderboardRetrieved, int count = -1, bool lowerRank = false, bool includeMyRank = false)
        {
            LeaderboardModel currentModel = leaderboards[leaderboardType];

            //Get scores higher or lower than the current ones, depending on settings
            int targetScoreIndex = lowerRank ? 0 : (currentModel.scoresDictionary.Count - 1);

            //Because there might be gaps in the rankings it is important to get the row index instead of calculating it
            int targetScoreRow = currentModel.orderedScores[targetScoreIndex].Key;

            //If the additional scores also need to include the current player, use the MY_RANK_SCOPE_ID specific scope
            List<string> scopeIds = includeMyRank ? MY_RANK_SCOPE_ID : new List<string>();

            GetLeaderboardRequestVO requestVO = new GetLeaderboardRequestVO(
                leaderboardType,
                scopeIds,
                targetScoreRow,
                count
            );

            GetLeaderboard(requestVO, onLeaderboardRetrieved, true);
        }

        /// <summary>
        /// Marks only leaderboards already in the cache, so the first request for a type sets no
        /// flag and OutstandingRequest reports false for it.
        /// </summary>
        private void SetHasRequest(string leaderboardType, bool requestExist)
        {
            if (leaderboards != null && leaderboards.ContainsKey(leaderboardType))
            {
                leaderboards[leaderboardType].hasRequest = requestExist;
            }
        }

        private void GetLeaderboard(GetLeaderboardRequestVO requestVO, LeaderboardRetrievedHandler onLeaderboardRetrieved, bool additionalItems = false)
        {
            if (useTestData)
            {
                GetLeaderboardTestData(requestVO, onLeaderboardRetrieved, additionalItems);
            }
            else
            {
                GetLeaderboardRealData(requestVO, onLeaderboardRetrieved, additionalItems);
            }
        }

        /// <summary>
        /// Stores the type and handler in fields because the inventory callback receives neither. A
        /// second call before the response arrives overwrites both.
        /// </summary>
        private void GetLeaderboardTestData(GetLeaderboardRequestVO requestVO, LeaderboardRetrievedHandler onLeaderboardRetrieved, bool additionalItems = false)
        {
            currentType = requestVO.leaderboardType;
            currentHandler = onLeaderboardRetrieved;

            inventoryService.RequestInventory(InventoryCategory.LEADERBOARD, OnItemRetrieved, true);
        }

        /// <summary>
        /// Only the first retrieved item is read, parsed as JSON into a leaderboard response. A
        /// failed request or an empty result only logs an error and never calls the handler.
        /// Missing scores or missing my-rank scores call the handler with null and false. A parsed
        /// model always replaces the cache entry, even for additional-score requests.
        /// </summary>
        private void OnItemRetrieved(List<ItemVO> itemsRetrieved, bool success)
        {
            if (!success)
            {
                Logger.Error("Leaderboard retrieve failed!");
                return;
            }

            if (itemsRetrieved.Count == 0)
            {
                Logger.Error("No leaderboard item!");
                return;
            }
            //There should only be one leaderboard in the results
            GetLeaderboardResponseVO responseVO = JsonConvert.DeserializeObject<GetLeaderboardResponseVO>(itemsRetrieved[0].data);

            if (responseVO.scores == null || responseVO.scores_myrank == null)
            {
                if (currentHandler != null)
                {
                    currentHandler(null, false);
                }
                return;
            }

            LeaderboardModel model = new LeaderboardModel(
                    leaderboardVO: null,
                    scores: responseVO.scores,
                    scoresMyRank: responseVO.scores_myrank,
                    userId: userModel.id,
                    offsetIndex: responseVO.offset_index,
                    totalSize: responseVO.scores.Count
                );

            leaderboards[currentType] = model;

            if (currentHandler != null)
            {
                currentHandler(leaderboards[currentType], true);
                currentHandler = null;
            }
        }

        /// <summary>
        /// Sets hasRequest before sending and clears it in both callbacks. On success the
        /// definitions are loaded again and filtered by the ids in this response, so leaderboardVOs
        /// follows the latest server answer. The handler gets null and false when there are no
        /// scores or when the requested type has no active definition.
        /// </summary>
        private void GetLeaderboardRealData(GetLeaderboardRequestVO requestVO, LeaderboardRetrievedHandler onLeaderboardRetrieved, bool additionalItems = false)
        {
            SetHasRequest(requestVO.leaderboardType, true);

            requestVO.onSuccess = responseVO =>
            {
                SetHasRequest(requestVO.leaderboardType, false);
                leaderboardData.GetLeaderboardData().Then((ldbdData) =>
                {
                    if (responseVO.available_leaderboard_ids.Count > 0)
                    {
                        leaderboardVOs = ldbdData.Where(lvo => responseVO.available_leaderboard_ids.Contains(lvo.id)).ToDictionary(kv => kv.type, kv => kv);
                        LeaderboardVO seasonVo = null;
                        leaderboardVOs.TryGetValue(LEADERBOARD_TYPE_SEASON, out seasonVo);
                        loginCalendarService.Init(seasonVo);
                    }
                    else
                    {
                        leaderboardVOs = new Dictionary<string, LeaderboardVO>();
                    }

                    if (responseVO.scores == null || !leaderboardVOs.ContainsKey(requestVO.leaderboardType))
                    {
                        if (onLeaderboardRetrieved != null)
                        {
                            onLeaderboardRetrieved(null, false);
                        }
                        return;
                    }

                    //Convert response from server to local model.
                    LeaderboardModel model = new LeaderboardModel(
                        leaderboardVO: leaderboardVOs[requestVO.leaderboardType],
                        scores: responseVO.scores,
                        scoresMyRank: responseVO.scores_myrank,
                        userId: userModel.id,
                        offsetIndex: responseVO.offset_index,
                        totalSize: responseVO.scores.Count
                    );

                    //If the request is for additional scores, then it has to be merged with the rest of the existing data
                    if (additionalItems)
                    {
                        // An additional page needs a model already cached for the type. Its scores
                        // are merged into that model, and the handler receives the merged model
                        // rather than the new page.
                        LeaderboardModel currentModel = leaderboards[requestVO.leaderboardType];
                        MergeLeaderboards(currentModel, model);
                    }
                    //Otherwise cache the original leaderboard model
                    else
                    {
                        leaderboards[requestVO.leaderboardType] = model;
                    }

                    if (onLeaderboardRetrieved != null)
                    {
                        onLeaderboardRetrieved(leaderboards[requestVO.leaderboardType], true);
                    }
                });
            };

            requestVO.onFailure = responseVO =>
            {
                SetHasRequest(requestVO.leaderboardType, false);
                //Fail gracefully and log an error.
                string message = (responseVO.return_info != null) ? responseVO.return_info : responseVO.error;
                // The logged message is the server's return_info when present, otherwise its error
                // text.
                Logger.Error(message);

                if (onLeaderboardRetrieved != null)
                {
                    onLeaderboardRetrieved(null, false);
                }
            };

            //Execute request
            networkService.ExecuteRequest(requestVO);
        }

        /// <summary>
        /// Copies each score into the original model's dictionary by row key, overwriting rows it
        /// already holds. For example, with rows 1 to 10 cached and a page of rows 10 to 19, row 10
        /// is replaced and rows 11 to 19 are added. Only scoresDictionary changes; the original
        /// model's other fields stay as they were.
        /// </summary>
        private void MergeLeaderboards(LeaderboardModel originalModel, LeaderboardModel additionalModel)
        {
            //If the user is using the same client and it's the myRank scope, it's possible that the model will already exist
            //within the cache memory. If it does, the additional scores will simply stocked in already existing notes
            foreach (KeyValuePair<int, ScoreVO> additionalScore in additionalModel.scoresDictionary)
            {
                originalModel.scoresDictionary[additionalScore.Key] = additionalScore.Value;
            }
        }

        /// <summary>
        /// False for types never received, since the flag lives on the cached model.
        /// </summary>
        public bool OutstandingRequest(string type)
        {
            if (!leaderboards.ContainsKey(type))
            {
                return false;
            }
            return leaderboards[type].hasRequest;
        }

        /// <summary>
        /// Reports the cached model's containsUser flag, or false when nothing is cached for the
        /// type.
        /// </summary>
        public bool ContainsPlayer(string type)
        {
            if (!leaderboards.ContainsKey(type))
            {
                return false;
            }
            return leaderboards[type].containsUser;
        }

        /// <summary>
        /// The prize getters read only the first leaderboard reward quest. With no such quest they
        /// return null, -1 or an empty string.
        /// </summary>
        public List<List<ProductRecordVO>> GetPrize()
        {
            return IsPrizeReadyToClaim() ? questService.LeaderboardRewardQuests()[0].reward_records : null;
        }

        public int GetPrizeRank()
        {
            return IsPrizeReadyToClaim() ? questService.LeaderboardRewardQuests()[0].progress_tracked["rank"] : -1;
        }

        /// <summary>
        /// Uses the quest's "info" metadata when present, otherwise the catalog name for the quest
        /// id, otherwise an empty string.
        /// </summary>
        public string GetPrizeInfoString()
        {
            if (IsPrizeReadyToClaim())
            {
                if(questService.LeaderboardRewardQuests()[0].metadata != null &&
                    questService.LeaderboardRewardQuests()[0].metadata.ContainsKey("info"))
                {
                    return questService.LeaderboardRewardQuests()[0].metadata["info"];
                }
                else
                {
                    Dictionary<string, AchievementVO> quests = questService.QuestCatalog();
                    string itemId = questService.LeaderboardRewardQuests()[0].id;
                    if (quests.ContainsKey(itemId))
                    {
                        AchievementVO vo = quests[itemId];
                        return vo.name;
                    }
                }
            }
            return string.Empty;
        }

        public bool IsPrizeReadyToClaim()
        {
            return questService.LeaderboardRewardQuests().Count > 0;
        }

        //Claim a prize that has been awareded already.
        //Method signature taken from the Shop service
        public void ClaimPrize(LeaderboardPrizeClaimHandler handler)
        {
            // With no reward quest, the handler is called at once with empty lists, null records
            // and success true. Otherwise the handler is held in a field until the redemption
            // callback, so a second call before that callback replaces the held handler.
            if (questService.LeaderboardRewardQuests().Count == 0)
            {
                handler(new List<ItemVO>(), new List<ItemVO>(), null, true);
                return;
            }
            currentQuestHandler = handler;
            questService.RedeemQuest(questService.LeaderboardRewardQuests()[0].item_id, OnItemQuestRedeemed);
        }

        /// <summary>
        /// On success, passes the updated balance, the inventory items and the redeemed quest's
        /// reward records to the held handler, then clears it.
        /// </summary>
        private void OnItemQuestRedeemed(List<ItemVO> updatedBalance, List<ItemVO> inventory_items, QuestVO redeemedQuest, bool success)
        {
            if(success)
            {
                currentQuestHandler(updatedBalance, inventory_items, redeemedQuest.reward_records, true);
                currentQuestHandler = null;
            }
            else
            {
                // On failure the caller's handler is called with success false and then cleared.
                Logger.Error("Error during Leaderboard prize redemption!");
                LeaderboardPrizeClaimHandler failedHandler = currentQuestHandler;
                currentQuestHandler = null;
                if (failedHandler != null)
                {
                    failedHandler(new List<ItemVO>(), new List<ItemVO>(), null, false);
                }
            }
        }
    }
}
