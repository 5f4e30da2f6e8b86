using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System;
using strange.extensions.promise.impl;
using Newtonsoft.Json.Linq;
using UniRx;

namespace RalveZa
{
    /// <summary>
    /// Class that handles the local in-game achievements data, doing the necessary requests for updating them
    /// </summary>
    public class RewardsService : IRewardsService
    {
        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IServerTimeService serverTimeService { get; set; }

        [Inject]
        public IAchievementDataProvider achievementData { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        [Inject]
        public IProductService productService { get; set; }

        [Inject]
        public AchievementOperationSignal achievementOperationSignal { get; set; }

        [Inject]
        public AchievementAddedOnNotificationSignal achievementAddedOnNotificationSignal { get; set; }

        [Inject]
        public ClaimAchievementResponseSignal claimAchievementResponseSignal { get; set; }

        [Inject]
        public VisualNotificationSignal visualNotificationSignal { get; set; }

        [Inject]
        public CredChangeNotificationSignal credChangeNotificationSignal { get; set; }

        [Inject]
        public IInventoryService inventory { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IReactiveItemInventoryDataProvider<List<EventVO>> eventsData { get; set; }

        [Inject]
        public ICredDataProvider credData { get; set; }

        /// <summary>
        /// List of event ids that are used thought out the achievement flow
        /// </summary>
        private Dictionary<string, int> achievementEvents = new Dictionary<string, int>();

        /// <summary>
        /// List of claimed achievements
        /// </summary>
        private Dictionary<string, AchievementResponseVO> claimedAchievements = new Dictionary<string, AchievementResponseVO>();

        /// <summary>
        /// List of event ids taken at the start of the match to be able to identify which events has increased during the match and to display achievement progress correctly
        /// </summary>
        private Dictionary<string, int> matchAchievementProgressStart;

        /// <summary>
        /// Dictionary of how many times event ids have been increment during a match. This is needed to be able to increase the progress bar on the ingame summary screen
        /// </summary>
        private Dictionary<string, int> matchAchievementIncreases = new Dictionary<string, int>();

        /// <summary>
        /// Key value for the unit relation in the achievement metadata
        /// </summary>
        private const string UNIT_RELATION_KEY = "related_unit_class";

        /// <summary>
        /// Last known value of what tier the player was at
        /// </summary>
        private long lastKnownTier = -1;

        /// <summary>
        /// Item id for the last known tier item
        /// </summary>
        private string lastKnownTierItemId;

        /// <summary>
        /// Constructor
        /// </summary>
        public RewardsService() { }

        /// <summary>
        /// Post construct that sets up initial data
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            eventsData.reactiveItems.Where(ev => ev != null && ev.Count > 0).Subscribe(OnUpdateEvents);
        }

        /// <summary>
        /// Handles updates to the event inventory and find out if there are new events added which then can trigger a UI queue for an achievement completion (for instance).
        /// </summary>
        /// <param name="events">Returns events retrieved from the inventory</param>
        private void OnUpdateEvents(List<EventVO> events)
        {
            bool addedNewEvents = false;
            // The ids collected here never leave this method, so a higher total on a known event
            // does not by itself lead to a notification.
            List<string> increasedEvents = new List<string>();
            foreach (EventVO newEvent in events)
            {
                // If we haven't seen this event before we add it and set flag that new events has been added.
                if (!achievementEvents.TryGetValue(newEvent.event_id, out int oldAmount))
                {
                    addedNewEvents = true;
                    // Add is safe here because TryGetValue just reported the key as absent. A list
                    // that names the same event id twice would throw on the second Add within one
                    // call.
                    achievementEvents.Add(newEvent.event_id, newEvent.total);
                    increasedEvents.Add(newEvent.event_id);
                }
                // We have seen the event before but in an older state
                else
                {
                    // If the amount has increased we add event id to list of increased events
                    if (newEvent.total != oldAmount)
                    {
                        increasedEvents.Add(newEvent.event_id);
                    }
                    // The stored total is overwritten whether it went up or down, so the local
                    // count always mirrors the latest server list.
                    achievementEvents[newEvent.event_id] = newEvent.total;
                }
            }
            if (addedNewEvents)
            {
                achievementAddedOnNotificationSignal.Dispatch();
            }
        }

        /// <summary>
        /// Sends a visual notification if the trackevent result contains events regarding unit achievements
        /// </summary>
        /// <param name="trackEventResult">The event to check and make a notification from</param>
        public void SendUnitAchievementVisualNotification(TrackEventResult trackEventResult)
        {
            foreach (AchievementVO ach in AvailableAchievements())
            {
                foreach (AchievementPrerequisiteEventVO preReq in ach.prerequisite_events)
                {
                    if (preReq.event_id == trackEventResult.trackEventId)
                    {
                        int events = GetNumberOfEvents(preReq.event_id);
                        // Create visual notification and dispatch it. Note: We save the increase of this specific event id here for later display of it during the match summary
                        VisualNotificationInfo vni = new VisualNotificationInfo();
                        vni.type = VisualNotificationType.Achievement;
                        vni.headline = ach.name;
                        vni.text = ach.description;
                        // The old progress is the stored count plus the total before this track
                        // event. Example: 4 stored events, newTotal 3 and amount 1 give an old
                        // progress of 6 and a new progress of 7.
                        vni.oldProgress = events + (int)(trackEventResult.newTotal - trackEventResult.amount);
                        vni.progress = events + (int)trackEventResult.newTotal;
                        vni.maxProgress = preReq.total;
                        vni.trackEventId = trackEventResult.trackEventId;
                        visualNotificationSignal.Dispatch(vni);
                        // This stores the absolute progress, not a delta. GetAchievementProgress
                        // and its siblings then use this value in place of the running sum, so the
                        // ingame summary shows in-match gains that the local counts have not
                        // caught yet.
                        matchAchievementIncreases[trackEventResult.trackEventId] = vni.progress;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends visual notification if the increasedEvent list contains events that are relevant for unit achievements. This is used for events that has been increased on a passive system but not associated to a ongoing game.
        /// </summary>
        /// <param name="increasedEvents">List of event ids that has been increased lately</param>
        public void SendVisualNotificationIfNeeded(List<string> increasedEvents)
        {
            foreach (AchievementVO ach in AvailableAchievements())
            {
                bool sendNotification = false;
                int maxEvents = 0;
                int combinedEvents = 0;

                foreach (AchievementPrerequisiteEventVO preReq in ach.prerequisite_events)
                {
                    int events = GetNumberOfEvents(preReq.event_id);
                    combinedEvents += events;
                    maxEvents += preReq.total;
                    // A match on any one prerequisite is enough to notify. An achievement none of
                    // whose events appear in the list is skipped even if it is close to done.
                    foreach (string id in increasedEvents)
                    {
                        if (id == preReq.event_id)
                        {
                            sendNotification = true;
                        }
                    }
                }
                if (sendNotification)
                {
                    VisualNotificationInfo achNotification = new VisualNotificationInfo();
                    achNotification.type = VisualNotificationType.Achievement;
                    achNotification.headline = ach.name;
                    achNotification.text = ach.description;
                    achNotification.progress = combinedEvents;
                    achNotification.maxProgress = maxEvents;
                    visualNotificationSignal.Dispatch(achNotification);
                }
            }
        }

        /// <summary>
        /// Retrieves claimed achievements from backend
        /// </summary>
        public void RetrieveAchievements()
        {
            inventory.RequestInventory(InventoryCategory.ACHIEVEMENTS, OnAchievementsRetrieved, false);
        }

        /// <summary>
        /// Receives achievement data from the inventory and extract information about claimed achievements
        /// </summary>
        /// <param name="items">List of achievement items retrieved from inventory</param>
        /// <param name="success">Status for operation</param>
        private void OnAchievementsRetrieved(List<ItemVO> items, bool success)
        {
            if (success)
            {
                claimedAchievements = new Dictionary<string, AchievementResponseVO>();
                foreach (ItemVO itemVO in items)
                {
                    var claimedAchs = JsonConvert.DeserializeObject<List<AchievementResponseVO>>(itemVO.data);
                    // The dictionary is rebuilt once before the item loop, so when several items
                    // come back the achievements of every item are kept. A repeated achievement id
                    // keeps the last entry seen.
                    foreach (AchievementResponseVO ach in claimedAchs)
                    {
                        claimedAchievements[ach.achievement_id] = ach;
                    }
                }
            }
            else
            {
                Logger.Error("FATAL ERROR : Could not retrieve achievements from inventory");
            }
        }

        /// <summary>
        /// Gets the number of occured events from the id of the event
        /// </summary>
        /// <param name="event_id">Id of the event, should be from an achievement's prerequisites</param>
        /// <returns>Returns number of occurrences</returns>
        public int GetNumberOfEvents(string event_id)
        {
            // An unknown event id leaves the out value at 0, so an event that has never been seen
            // counts as zero progress rather than failing.
            achievementEvents.TryGetValue(event_id, out int events);
            return events;
        }

        /// <summary>
        /// Claims an achievement from backend and adds the returned data to the claimedAchievements list
        /// </summary>
        /// <param name="achievementId">Id of the achievement to claim</param>
        /// <returns>A promise</returns>
        public Promise<string> ClaimAchievement(string achievementId)
        {
            Promise<string> achievementPromise = new Promise<string>();

            ClaimAchievementRequestVO request_vo = new ClaimAchievementRequestVO(achievementId);
            request_vo.onSuccess = (responseVO) =>
            {
                // An empty or null achievements list returns without touching state and reports
                // the promise as failed.
                if (responseVO.achievements == null || responseVO.achievements.Count == 0)
                {
                    achievementPromise.ReportFail(new Exception("Claim response contained no achievements"));
                    return;
                }
                // The server's list replaces the whole claimed set rather than adding to it, so
                // the response must carry every claimed achievement and not only the new one.
                claimedAchievements = new Dictionary<string, AchievementResponseVO>();
                foreach (AchievementResponseVO achRes in responseVO.achievements)
                {
                    claimedAchievements.Add(achRes.achievement_id, achRes);
                }

                // The operation signal and the response signal fire before the promise resolves,
                // so signal listeners already see the new claimed set when the promise callbacks
                // run.
                achievementOperationSignal.Dispatch(AchievementOperationType.CLAIM_COMPLETED, null);
                claimAchievementResponseSignal.Dispatch(responseVO);
                achievementPromise.Dispatch(achievementId);
            };
            request_vo.onFailure = (responseVO) =>
            {
                // return_info is preferred over error when the server sends both.
                string errorMessage = responseVO.return_info != null ? responseVO.return_info : responseVO.error;
                achievementPromise.ReportFail(new Exception(errorMessage));
                Logger.Error(errorMessage);
            };
            networkService.ExecuteRequest(request_vo);

            return achievementPromise;
        }

        /// <summary>
        /// Helper function that tracks only one event and sends it to backend
        /// </summary>
        /// <param name="eventId">Id of the event to track</param>
        /// <param name="completeCallback">Optional callback argument that if set gets called no matter if failure or success has been called first</param>
        public void TrackAchievementEvent(string eventId, Action completeCallback = null)
        {
            TrackEventRequestVO request_vo = new TrackEventRequestVO();
            // Always tracks an increment of exactly one for a single event.
            request_vo.AddEvent(eventId, 1);
            request_vo.onSuccess = (responseVO) =>
            {
                //Update local events with new values
                if (responseVO.events == null || responseVO.events.Count == 0)
                {
                    return;
                }
                foreach (EventVO ev in responseVO.events)
                {
                    // The totals in the response overwrite the local counts directly and do not go
                    // through OnUpdateEvents, so no added-event signal fires for ids first seen
                    // here.
                    achievementEvents[ev.event_id] = ev.total;
                }
            };
            request_vo.onFailure = (responseVO) =>
            {
                string errorMessage = responseVO.return_info != null ? responseVO.return_info : responseVO.error;
                messageService.ShowError(errorMessage);
            };
            // onComplete is the only hook that runs the optional callback, so it fires after both
            // success and failure.
            request_vo.onComplete = (responseVO) =>
            {
                if (completeCallback != null)
                {
                    completeCallback();
                }
            };
            networkService.ExecuteRequest(request_vo);
        }

        /// <summary>
        /// Finds all achievements that are not yet claimed and whose prerequisite achievements have all been claimed
        /// </summary>
        /// <returns>List of all achievements that are available</returns>
        public List<AchievementVO> AvailableAchievements()
        {
            List<AchievementVO> availableAchievements = new List<AchievementVO>();
            foreach (AchievementVO ach in achievementData)
            {
                // Achievements must carry the "achievement" tag and must not be quest catalog
                // entries; an achievement that is already claimed is never available again.
                if (claimedAchievements.ContainsKey(ach.id) ||
                    ach.tag_ids.Contains(QuestConstants.QUEST_CATALOG_TAG_ID) ||
                    !ach.tag_ids.Contains("achievement"))
                {
                    continue;
                }
                bool allPreReqsCompleted = true;
                // An achievement that lists no prerequisite achievements passes this check. The
                // loop keeps going after the first miss but the result is the same.
                foreach (string preReqId in ach.prerequisite_achievement_ids)
                {
                    if (!claimedAchievements.ContainsKey(preReqId))
                    {
                        allPreReqsCompleted = false;
                    }
                }
                if (!allPreReqsCompleted)
                {
                    continue;
                }
                availableAchievements.Add(ach);
            }
            return availableAchievements;
        }

        /// <summary>
        /// Gets the unclaimed achievements of the given achievements
        /// </summary>
        /// <returns>List of the given achievements that are not yet claimed</returns>
        public List<AchievementVO> UnclaimedAchievements(IEnumerable<AchievementVO> achs)
        {
            return achs.Where(a => !claimedAchievements.ContainsKey(a.id)).ToList();
        }

        public bool IsUnclaimedAchievement(AchievementVO a)
        {
            return !claimedAchievements.ContainsKey(a.id);
        }

        public bool IsClaimedAchievement(AchievementVO a)
        {
            return claimedAchievements.ContainsKey(a.id);
        }

        /// <summary>
        /// Gets all claimed achievements
        /// </summary>
        /// <returns>List of all claimed achievements</returns>
        public List<AchievementVO> ClaimedAchievements(IEnumerable<AchievementVO> achs = null)
        {
            // A null argument means the whole achievement catalog. Quest catalog entries are
            // always left out even when claimed.
            if (achs == null) achs = achievementData;

            List<AchievementVO> claimedAchs = new List<AchievementVO>();
            foreach (AchievementVO achievement in achs)
            {
                if (!claimedAchievements.ContainsKey(achievement.id) || achievement.tag_ids.Contains(QuestConstants.QUEST_CATALOG_TAG_ID))
                {
                    continue;
                }
                claimedAchs.Add(achievement);
            }
            return claimedAchs;
        }

        /// <summary>
        /// Gets all unit achievements
        /// </summary>
        /// <returns>List of all unit achievements</returns>
        public List<AchievementVO> UnitAchievements()
        {
            return UnitAchievementsEnumerable().ToList();
        }

        /// <summary>
        /// Gets all unit achievements as an enumerable - internal mostly.
        /// </summary>
        private IEnumerable<AchievementVO> UnitAchievementsEnumerable()
        {
            // Lazily evaluated, so every enumeration reads achievementData again. The result is in
            // catalog order, which UnitAchievement depends on.
            return from a in achievementData
                   where a.metadata != null && a.metadata.ContainsKey(UNIT_RELATION_KEY)
                   select a;
        }

        /// <summary>
        /// Gets all unit achievements of the given unit class id
        /// </summary>
        /// <param name="unitClassId">Id of the unit class</param>
        /// <returns>List of all corresponding unit achievements</returns>
        public List<AchievementVO> UnitAchievements(string unitClassId)
        {
            return UnitAchievementsEnumerable(unitClassId).ToList();
        }

        /// <summary>
        /// Gets all unit achievements of the given unit class id as an enumerable - internal mostly.
        /// </summary>
        private IEnumerable<AchievementVO> UnitAchievementsEnumerable(string unitClassId)
        {
            return achievementData.Where(a =>
            {
                string tryGetUnitClassId;
                return a.metadata != null &&
                       a.metadata.TryGetValue(UNIT_RELATION_KEY, out tryGetUnitClassId) &&
                       tryGetUnitClassId == unitClassId;
            });
        }

        /// <summary>
        /// Gets the next key achievement for the given unit class
        /// </summary>
        /// <param name="unitClassId">The unit class ID</param>
        public AchievementVO UnitAchievement(string unitClassId)
        {
            List<AchievementVO> unitAchievements = UnitAchievements();

            // If we don't have anything, return a random achievement.
            if (unitAchievements.Count == 0)
            {
                return achievementData.ToList().OrderBy(x => Guid.NewGuid()).First();
            }

            IEnumerable<AchievementVO> unitAchievement = UnitAchievementsEnumerable(unitClassId);
            // Count() walks the lazy query; the same query is enumerated again further down.
            if (unitAchievement.Count() == 0)
            {
                return achievementData.ToList().OrderBy(x => Guid.NewGuid()).First();
            }

            AchievementVO ach = unitAchievement.Where(a => !claimedAchievements.ContainsKey(a.id)).FirstOrDefault();
            if (ach == null)
            {
                ach = unitAchievement.LastOrDefault();
            }
            return ach;
        }

        /// <summary>
        /// Returns the number of claimed achievements for a given unit class id
        /// </summary>
        /// <param name="unitClassId">The ID of the unit class to get the achievements for.</param>
        public int UnitAchievementsClaimedCount(string unitClassId)
        {
            return UnitAchievementsClaimed(unitClassId).Count;
        }

        /// <summary>
        /// Returns a list of claimed achievements relating to the unit class ID
        /// </summary>
        /// <param name="unitClassId">The unit class ID to find the claimed achievements for.</param>
        public List<AchievementVO> UnitAchievementsClaimed(string unitClassId)
        {
            return UnitAchievementsClaimedEnumerable(unitClassId).ToList();
        }

        /// <summary>
        /// Returns a enumerable of claimed achievements relating to the unit class ID -- internal mostly
        /// </summary>
        private IEnumerable<AchievementVO> UnitAchievementsClaimedEnumerable(string unitClassId)
        {
            return UnitAchievementsEnumerable(unitClassId).Where(a => claimedAchievements.ContainsKey(a.id));
        }

        /// <summary>
        /// Gets the unit achievement ready to claim
        /// </summary>
        /// <param name="unitClassId">The unit class ID to find the achievements for.</param>
        public AchievementVO UnitAchievementReadyToClaim(string unitClassId)
        {
            return UnitAchievementsEnumerable(unitClassId).Where(a => GetAchievementProgress(a) >= 1 && !claimedAchievements.ContainsKey(a.id)).FirstOrDefault();
        }

        /// <summary>
        /// Helper function to claim a unit achievement when the player has completed one
        /// </summary>
        /// <param name="unitClassId">The unit class to find a claimable reward for</param>
        public Promise<string> ClaimUnitAchievement(string unitClassId)
        {
            // Throws a NullReferenceException when no achievement of the class is ready to claim,
            // so callers should check UnitAchievementReadyToClaim first.
            return ClaimAchievement(UnitAchievementReadyToClaim(unitClassId).id);
        }

        /// <summary>
        /// Calculates the progress of an achievement based on the users current inventory
        /// </summary>
        /// <param name="achievementVO">The achievement to get the progress for</param>
        /// <returns>A number between 0 and 1 representing the progress of the achievement</returns>
        public float GetAchievementProgress(AchievementVO achievementVO)
        {
            float progress = 0;
            int totalPreReqEvents = 0;
            int combinedEvents = 0;

            foreach (AchievementPrerequisiteEventVO preReq in achievementVO.prerequisite_events)
            {
                int events = GetNumberOfEvents(preReq.event_id);
                combinedEvents += events;
                totalPreReqEvents += preReq.total;
                // If the user is completing the achievement in the current game, then we need to account for that as well since the realtime analytics don't update local state
                if (matchAchievementIncreases != null && matchAchievementIncreases.ContainsKey(preReq.event_id))
                {
                    combinedEvents = matchAchievementIncreases[preReq.event_id];
                }
            }

            progress = (float)combinedEvents / (float)totalPreReqEvents;
            return progress;
        }

        /// <summary>
        /// Gets a formatted string which displays number of events over required events for achievement
        /// </summary>
        /// <param name="achievementVO">The achievement to get the progress for</param>
        /// <returns>A string containing the current events and required events</returns>
        public string GetFormattedAchievementProgress(AchievementVO achievementVO)
        {
            // If we have this achievement claimed, then show completed.
            if (claimedAchievements.ContainsKey(achievementVO.id))
            {
                return "ACHIEVEMENT_COMPLETED";
            }

            int totalPreReqEvents = 0;
            int combinedEvents = 0;

            foreach (AchievementPrerequisiteEventVO preReq in achievementVO.prerequisite_events)
            {
                int events = GetNumberOfEvents(preReq.event_id);
                combinedEvents += events;
                totalPreReqEvents += preReq.total;
                // If the user is completing the achievement in the current game, then we need to account for that as well since the realtime analytics don't update local state
                if (matchAchievementIncreases != null && matchAchievementIncreases.ContainsKey(preReq.event_id))
                {
                    combinedEvents = matchAchievementIncreases[preReq.event_id];
                }
            }

            return string.Format("{0}/{1}", combinedEvents, totalPreReqEvents);
        }

        /// <summary>
        /// Gets a tuple with required events and current events for an achievement to be able to display the progress
        /// </summary>
        /// <param name="achievementVO">The achievement to get the progress for</param>
        /// <returns>An AchievementProgressTuple</returns>
        public AchievementProgressTuple GetAchievementProgressTuple(AchievementVO achievementVO)
        {
            int totalPreReqEvents = 0;
            int combinedEvents = 0;

            foreach (AchievementPrerequisiteEventVO preReq in achievementVO.prerequisite_events)
            {
                int events = GetNumberOfEvents(preReq.event_id);
                combinedEvents += events;
                totalPreReqEvents += preReq.total;
                // If the user is completing the achievement in the current game, then we need to account for that as well since the realtime analytics don't update local state
                if (matchAchievementIncreases != null && matchAchievementIncreases.ContainsKey(preReq.event_id))
                {
                    combinedEvents = matchAchievementIncreases[preReq.event_id];
                }
            }

            return new AchievementProgressTuple(combinedEvents, totalPreReqEvents);
        }

        /// <summary>
        /// Gets the total number of achievements
        /// </summary>
        /// <returns>The total number of fixed claimed and unclaimed achievements</returns>
        public int TotalAchievementCount()
        {
            return AvailableAchievements().Count + ClaimedAchievements().Count;
        }

        /// <summary>
        /// Gets the number of completed achivements given a tier object - Note that it also contains unclaimed achievements.
        /// </summary>
        /// <param name="tier">The tier to get the completed achievements for</param>
        /// <returns>The total number of fixed completed unclaimed achievements</returns>
        public int GetTierCompletedAchievementCount(TierVO tier)
        {
            int progress = (from a in GetTotalUnitCompletedAchievementsEnumerable()
                            where tier.unlocked_unit_classes.Contains(a.metadata[UNIT_RELATION_KEY])
                            group a by a.group_id).Count();

            return progress;
        }

        /// <summary>
        /// Gets the number of completed unclaimed but possible achievements.
        /// </summary>
        /// <returns>The total number of fixed completed unclaimed achievements</returns>
        public int GetTotalUnitCompletedAchievementCount()
        {
            int progress = (from totalCompleted in GetTotalUnitCompletedAchievementsEnumerable()
                            group totalCompleted by totalCompleted.group_id).Count();

            return progress;
        }

        /// <summary>
        /// Gets the enumerable of completed unit achievements that are not yet claimed.
        /// </summary>
        private IEnumerable<AchievementVO> GetTotalUnitCompletedAchievementsEnumerable()
        {
            // Completed means progress >= 1 but not yet claimed. The query is deferred, so
            // progress is worked out again on each enumeration.
            IEnumerable<AchievementVO> progress =
                from a in UnitAchievementsEnumerable()
                where GetAchievementProgress(a) >= 1 && !claimedAchievements.ContainsKey(a.id)
                select a;
            return progress;
        }

        /// <summary>
        /// Resets the list of events at the start of a match
        /// </summary>
        public void ResetMatchAchievementGathering()
        {
            matchAchievementProgressStart = new Dictionary<string, int>();
            matchAchievementIncreases = new Dictionary<string, int>();
            foreach (AchievementVO achVO in UnitAchievements())
            {
                matchAchievementProgressStart.Add(achVO.id, GetAchievementProgressTuple(achVO).completedEvents);
            }
        }

        /// <summary>
        /// Creates a list of AchievementInfoData objects describing the progress towards unit achievements during a match
        /// </summary>
        /// <param name="unitIds">The list of unit ids to get achievements for</param>
        public List<AchievementInfoData> GetMatchAchievementSummary(List<string> unitIds)
        {
            List<AchievementInfoData> achievementInfos = new List<AchievementInfoData>();

            foreach (string unitId in unitIds)
            {
                AchievementVO achVO = UnitAchievement(unitId);
                AchievementProgressTuple achProgress = GetAchievementProgressTuple(achVO);

                int oldProgress;
                // A miss is logged and the start is treated as 0. Once the summary is built the
                // start map is set to null, so a second call without a reset throws.
                if (!matchAchievementProgressStart.TryGetValue(achVO.id, out oldProgress))
                {
                    Logger.Error("Can't find start value for: " + achVO.id);
                }

                AchievementInfoData achInfo = new AchievementInfoData(VisualNotificationType.Achievement, achVO.name, achVO.description, achProgress.requiredEvents, oldProgress, achProgress.completedEvents);
                achievementInfos.Add(achInfo);
            }
            matchAchievementProgressStart = null;
            return achievementInfos;
        }

        /// <summary>
        /// Inits retrieval of tier from inventory
        /// </summary>
        public void InitProgressionData()
        {
            inventory.RequestInventory(InventoryCategory.LAST_KNOWN_PVP_TIER, OnLastKnownTierItemReceived, false);
        }

        /// <summary>
        /// Called when a response for a retrieval of an item of "last known tier" has been sent from the backend
        /// </summary>
        /// <param name="items">List of retrieved items</param>
        /// <param name="success">Status of the retrieval</param>
        private void OnLastKnownTierItemReceived(List<ItemVO> items, bool success)
        {
            if (success)
            {
                // With no stored item, one is created holding the current tier. The local tier
                // stays -1 until that request succeeds, so HasTierChangedSinceLastView reports
                // false until then.
                if (items.Count == 0)
                {
                    List<string> classId = new List<string>();
                    classId.Add(InventoryCategory.LAST_KNOWN_PVP_TIER.id);
                    var request = new CreateItemRequestVO(classId, 1, userModel.pvpTier.ToString());

                    request.onSuccess = (response) =>
                    {
                        lastKnownTier = userModel.pvpTier;
                        lastKnownTierItemId = response.items[0].item_id;
                    };
                    request.onFailure = (response) =>
                    {
                        Logger.Error("Could not complete network call: " + response.error);
                    };
                    networkService.ExecuteRequest(request);
                }
                else
                {
                    // Throws if the stored data is not a whole number.
                    lastKnownTier = long.Parse(items[0].data);
                    lastKnownTierItemId = items[0].item_id;
                }
            }
        }

        /// <summary>
        /// Gets the user tier progress as a value between 0-100
        /// </summary>
        public int GetTierProgress(TierVO tier)
        {
            int totalPossibleAchievements = 0;
            int totalClaimedAchievements = 0;
            foreach (string unitClassId in tier.unlocked_unit_classes)
            {
                totalPossibleAchievements += UnitAchievements(unitClassId).Count;
                totalClaimedAchievements += UnitAchievementsClaimedCount(unitClassId);
            }
            // Integer percentage that rounds down. Example: 2 claimed out of 3 gives 66. A tier
            // with no unit achievements gives 0.
            return totalPossibleAchievements > 0 ? (totalClaimedAchievements * 100 / totalPossibleAchievements) : 0;
        }

        /// <summary>
        /// Gets the value of the last known tier the player has been on
        /// </summary>
        public long GetLastViewedTier()
        {
            return lastKnownTier;
        }

        /// <summary>
        /// Check if the player has changed tier since he last viewed something that can show what tier he is on. Got to make sure that the player has already reseted what tier he is on first.
        /// </summary>
        public bool HasTierChangedSinceLastView()
        {
            if (lastKnownTier == -1)
            {
                return false;
            }

            return lastKnownTier != userModel.pvpTier;
        }

        /// <summary>
        /// Reset the last known tier (to stop the notification from tiering up)
        /// </summary>
        public void ResetTierValueViewed()
        {
            // The local value changes right away; the server update is sent without any success or
            // failure handling.
            lastKnownTier = userModel.pvpTier;

            string data = userModel.pvpTier.ToString();
            var request = new UpdateItemRequestVO(lastKnownTierItemId, data);

            networkService.ExecuteRequest(request);
        }

        /// <summary>
        /// Gets the catalog planet trigger index for the planet that has an unclaimed achievement
        /// </summary>
        public string GetPlanetTriggerIdCompletedAchievement()
        {
            for (int i = 0; i < credData.tierData.Count; i++)
            {
                TierVO tierVO = credData.tierData[i];

                int achievementsCompleted = GetTierCompletedAchievementCount(tierVO);
                if (achievementsCompleted > 0)
                {
                    // Trigger ids are numbered from 1 in tierData order, and the first tier with a
                    // completed unclaimed achievement wins. An empty string means none was found.
                    return "planet_" + (i + 1);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the catalog unit card trigger index for the card that has an unclaimed achievement
        /// </summary>
        public string GetCardTriggerIdCompletedAchievement()
        {
            for (int i = 0; i < credData.tierData.Count; i++)
            {
                TierVO tierVO = credData.tierData[i];

                int achievementsCompleted = GetTierCompletedAchievementCount(tierVO);
                if (achievementsCompleted > 0)
                {
                    foreach (string unitClass in tierVO.unlocked_unit_classes)
                    {
                        AchievementVO ach = UnitAchievement(unitClass);

                        // Looks only at the class's next key achievement from UnitAchievement, and
                        // may return none even when the tier count is above zero.
                        if (GetAchievementProgress(ach) >= 1)
                        {
                            return "unit_card_" + unitClass.ToLower();
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Goes through the list of achievements/missions and create a list of product ids that we want to cache and then calls the cache function in the product service with this list
        /// </summary>
        public void CacheKnownProducts()
        {
            HashSet<string> productIds = new HashSet<string>();
            // Go through practice missions
            foreach (TierVO tierVO in credData.tierData)
            {
                foreach (string mission in tierVO.practiceMissionIds())
                {
                    MissionVO mis = missionData[mission];
                    // Only the first entry of the first reward table is cached for each mission.
                    // missionData throws or fails if a practice id is missing.
                    if (mis.match_reward_table_first_win.Count > 0)
                    {
                        string productEntryId = mis.match_reward_table_first_win[0][0].reward_entry_id;
                        productIds.Add(productEntryId);
                    }
                }
            }

            // Go through achievements
            List<AchievementVO> unitAchievements = UnitAchievements();
            foreach (AchievementVO achievement in unitAchievements)
            {
                // Assumes every unit achievement has at least one reward entry. The HashSet
                // removes duplicate product ids.
                productIds.Add(achievement.reward_entry_ids[0]);
            }
            productService.CacheProductEntries(productIds.ToList());
        }
    }
}
