/*
 * Tracks a login-calendar season: it picks the achievements tagged for the current leaderboard,
 * works out how often a new daily reward unlocks, and fetches each achievement's reward product
 * records. The restart moment for the next reward is kept in milliseconds and stored in an
 * inventory item, so it survives between sessions. Init must run first. It loads the stored
 * restart time, splits achievements into claimed and unclaimed, starts asynchronous reward lookups
 * and syncs the current prerequisite event to the server. Later, ReadyToClaimLoginAchievement
 * gates claiming on that restart time, and GetLoginCalendarReward claims a reward and schedules
 * the next restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.promise.impl;
using Newtonsoft.Json;

namespace RalveZa {
	public class LoginCalendarService : ILoginCalendarService {
		[Inject]
		public IRewardsService rewardsService {get;set;}
		[Inject]
		public IAchievementDataProvider achievementData {get;set;}
		[Inject]
		public IServerTimeService serverTime {get;set;}
		[Inject]
		public IProductService productService {get;set;}
		[Inject]
		public IReactiveItemInventoryDataProvider<List<EventVO>> eventsData {get;set;}
		[Inject]
		public INetworkService networkService {get;set;}
		[Inject]
		public IInventoryService inventoryService { get; set; }
		[Inject]
		public IBadgesService badgesService { get; set; }
		[Inject]
		public LeaderboardRefreshCalendarSignal leaderboardRefreshCalendarSignal { get; set; }

		
		/// <summary>
		/// Holds a deferred LINQ query over achievementData rather than a list, so each Count() or
		/// First() runs the filter again.
		/// </summary>
		public IEnumerable<AchievementVO> loginAchievements;
		/// <summary>
		/// Both lists are snapshots taken in Init from rewardsService. Claiming a reward does not
		/// update them.
		/// </summary>
		public List<AchievementVO> unclaimedLoginAchievements;
		public List<AchievementVO> claimedLoginAchievements;
		bool isInitialized = false;

		/// <summary>
		/// Maps a product entry id to its product records. It is filled asynchronously, so a lookup
		/// made right after Init may find nothing yet.
		/// </summary>
		public Dictionary<string, List<ProductRecordVO>> loginAchievementsRewards = new Dictionary<string, List<ProductRecordVO>>();
		/// <summary>
		/// Keyed by the achievement's first reward entry id, not by the id of the product entry
		/// that comes back.
		/// </summary>
		public Dictionary<string, ProductEntryVO> genericRewardEntryIds = new Dictionary<string, ProductEntryVO>();

		public LoginRecordVO lastLoginRecord;
		public LeaderboardVO leaderboard;
		bool newSeasonStarted = false;
		/// <summary>
		/// Length of one reward cycle in milliseconds, used by RefreshNextCycle with
		/// AddMilliseconds.
		/// </summary>
		long achievementRefreshCycle = 0;
		/// <summary>
		/// Milliseconds since DateTimeUtil.epoch. A value of 0 means no restart time is known, and
		/// IsLoginCalendarRewardReady treats that as ready.
		/// </summary>
		long calendarRestartTime;
		/// <summary>
		/// Without this id, SetCalendarRestartTime cannot save the restart time to the server.
		/// </summary>
		string calendarRestartItemId;

		public void Init(LeaderboardVO leaderboardVo) {
			isInitialized = true;
			// With no leaderboard, only the three achievement lists are nulled; all other state is
			// left as it was.
			if(leaderboardVo == null) {
				loginAchievements = null;
				unclaimedLoginAchievements = null;
				claimedLoginAchievements = null;
			}else {
				leaderboard = leaderboardVo;
				InitCalendarRestartTime();
				// Selects the achievements whose tag_ids contain the leaderboard's achievement
				// tag.
				loginAchievements = achievementData.Where(a => a.tag_ids.Contains(leaderboard.achievement_tag_id));
				unclaimedLoginAchievements = rewardsService.UnclaimedAchievements(loginAchievements);
				claimedLoginAchievements = rewardsService.ClaimedAchievements(loginAchievements);
				// A season counts as new when achievements exist but none has been claimed yet.
				newSeasonStarted = (claimedLoginAchievements.Count == 0 && loginAchievements.Count() != 0);
				if(loginAchievements.Count() > 0) {
					AchievementVO ach = loginAchievements.First();
					// The first achievement's span is split evenly. For example, a 604,800,000 ms
					// span with 7 achievements gives 86,400,000 ms, which is one day per reward.
					achievementRefreshCycle = (ach.date_end - ach.date_begin)/loginAchievements.Count();
				}
				
                
                // Used only as a set of ids to fetch in one batch; the values stay null.
                Dictionary<string, ProductRecordVO> getRewards = new Dictionary<string, ProductRecordVO>();
                foreach(AchievementVO ach in loginAchievements)
                {
						   // Only the first reward entry id of each achievement is used, and ids
						   // whose records are already cached are skipped.
						   if(ach.reward_entry_ids != null && !loginAchievementsRewards.ContainsKey(ach.reward_entry_ids[0]))
						   {
								if(ach.metadata.ContainsKey("generic_reward") && !genericRewardEntryIds.ContainsKey(ach.reward_entry_ids[0]))
								{
											// Achievements with "generic_reward" metadata are
											// requested one by one, because their entry must also
											// be stored in genericRewardEntryIds.
											productService.RequestProductEntry(ach.reward_entry_ids[0], null, (productResponse, success) =>{
														if(!success || productResponse == null || productResponse.items == null) return;
														foreach(ProductEntryVO rawRewardEntry in productResponse.items) {
															genericRewardEntryIds[ach.reward_entry_ids[0]] = rawRewardEntry;
															loginAchievementsRewards[rawRewardEntry.id] = rawRewardEntry.product_records;
														}
														
													}
											);
								}else if(!getRewards.ContainsKey(ach.reward_entry_ids[0]))
								{
									getRewards[ach.reward_entry_ids[0]] = null;
								}
						}
				}
				if(getRewards.Keys.Count > 0)
				{
						// Batches all remaining ids into one request. A failed or empty response
						// leaves the cache unchanged.
						productService.RequestProductEntries(getRewards.Keys.ToList(), null, (productResponse, success) =>{
								if(!success || productResponse == null || productResponse.items == null) return;
								foreach(ProductEntryVO rawRewardEntry in productResponse.items) {
									loginAchievementsRewards[rawRewardEntry.id] = rawRewardEntry.product_records;
								}
								
							}
						);
				}


				// If nothing is claimed yet, the first achievement's event is synced; otherwise
				// the first unclaimed one is synced.
				if(loginAchievements.Count() > 0 && claimedLoginAchievements.Count == 0) {
					UpdateLoginAchievementEvents(loginAchievements.First());
				}else if(loginAchievements.Count() > 0 && unclaimedLoginAchievements.Count > 0) {
					UpdateLoginAchievementEvents(unclaimedLoginAchievements.First());
				}
			}
		}



		public bool IsInitialized() {
			return isInitialized;
		}

		/// <summary>
		/// Upserts the achievement's first prerequisite event into the reactive events list by
		/// event_id, and sends a server request only when the entry is new or its total changed.
		/// </summary>
		public void UpdateLoginAchievementEvents(AchievementVO loginAchievement) {
			AchievementPrerequisiteEventVO achievementPrereq = loginAchievement.prerequisite_events.FirstOrDefault();
			if (achievementPrereq != null) {
				int index = eventsData.reactiveItems.Value.FindIndex(evo => evo.event_id == achievementPrereq.event_id);
				EventVO eventVo = new EventVO {event_id = achievementPrereq.event_id, total = achievementPrereq.total};
				
				bool dirtyData = false;
				if (index == -1) {
					eventsData.reactiveItems.Value.Add(eventVo);
					dirtyData = true;
				} else if(eventVo.total != eventsData.reactiveItems.Value[index].total) {
					eventsData.reactiveItems.Value[index] = eventVo;
					dirtyData = true;
				}
				
				if(dirtyData) {
					// When no events item exists yet, a new one is created. It holds only this
					// event, tagged with the events category and "account_system_data".
					if (eventsData.itemIds.Count == 0) {
						var testEvent = new EventVO();
						testEvent.event_id = achievementPrereq.event_id;
						testEvent.total = achievementPrereq.total;
						CreateItemRequestVO createItemRequest = new CreateItemRequestVO(
							new List<string> { InventoryCategory.EVENTS.id, "account_system_data" }, 
							1, 
							JsonConvert.SerializeObject(new List<EventVO>{testEvent}),
							string.Empty
						);
						createItemRequest.onSuccess = (response) => {
							Logger.Debug("Updated login achievement events successfully. Created local event ids.");
						};

						networkService.ExecuteRequest(createItemRequest);
					} else {
						// When an events item exists, the whole local events list is written into
						// the first item id.
						UpdateItemRequestVO updateItemRequest = new UpdateItemRequestVO(
							eventsData.itemIds.First(), 
							data: JsonConvert.SerializeObject(eventsData.reactiveItems.Value)
						);

						updateItemRequest.onSuccess = (response) => {
							Logger.Debug("Updated login achievement events successfully.");
						};

						networkService.ExecuteRequest(updateItemRequest);
					}
				}
			}
		}
		/// <summary>
		/// Stores records by product entry id. The success flag and originalProductIds are not
		/// read.
		/// </summary>
		public void OnProductsRecieved(GetProductEntryResponseVO productResponse, bool success, List<string> originalProductIds = null) {
			
			foreach(ProductEntryVO rawRewardEntry in productResponse.items) {
				loginAchievementsRewards[rawRewardEntry.id] = rawRewardEntry.product_records;
			}
		}
		/// <summary>
		/// TimeLeftInCurrentSeason reads leaderboard.date_end, so call it only when this returns
		/// true.
		/// </summary>
		public bool HasActiveSeasons() {
			return leaderboard != null;
		}

		public long TimeLeftInCurrentSeason() {
			return leaderboard.date_end - serverTime.GetServerTimeSinceEpoch();
		}
		/// <summary>
		/// Goes negative once the restart time has passed. It is 0 minus now when no restart time
		/// is known.
		/// </summary>
		public long TimeUntilNextReward() {
			return calendarRestartTime - serverTime.GetServerTimeSinceEpoch();
		}
		public bool HasNewSeasonStarted() {
			return newSeasonStarted;
		}
		/// <summary>
		/// Actions run only after the claim promise resolves. The new-season flag is cleared first,
		/// so readiness then depends only on the new restart time.
		/// </summary>
		public void GetLoginCalendarReward(string id) {
			rewardsService.ClaimAchievement(id).Then(
				ach => {
					newSeasonStarted = false;
					RefreshNextCycle();
					leaderboardRefreshCalendarSignal.Dispatch();
					badgesService.UpdateKnownBadges();
				});
		}
		public void RefreshNextCycle() {
			// Returns early only when the unclaimed list exists and is empty; a null list still
			// schedules a restart.
			if(unclaimedLoginAchievements != null && unclaimedLoginAchievements.Count == 0){
				return;
			}
			

			// DateTime tomorrow = is used to figure out when tommorow starts (midnight)
			// DateTime timeAfterInitialWait = is used to see what day the next wait time ends on
			DateTime timeAfterInitialWait = serverTime.GetServerTime().AddMilliseconds(achievementRefreshCycle);
			DateTime tomorrow = serverTime.GetServerTime().Date.AddDays(1);
			// Only the day-of-month is compared. At 22:00 with a 24-hour cycle, the wait ends the
			// next day, so the restart snaps to the next midnight. At 10:00 with a 1-hour cycle,
			// it ends at 11:00 the same day and is used as is.
			if (timeAfterInitialWait.Day == tomorrow.Day)
			{
				SetCalendarRestartTime (tomorrow);
			}
			else
			{
				SetCalendarRestartTime (timeAfterInitialWait);
			}
		}
			
		
		private void InitCalendarRestartTime()
		{
			// Looks for the cached inventory item that holds the restart time.
			ItemVO restartTimeItem = inventoryService.GetItemByTagId(InventoryCategory.LOGIN_CALENDAR_REWARD_TIME.id);
			if (restartTimeItem == null)
			{
				Logger.Debug("Creating login calendar time item");
				// Creates the item with the current in-memory restart time, which may still be 0.
				// The id is recorded only when the create call succeeds.
				var createItem = new CreateItemRequestVO(
					new List<string> { InventoryCategory.LOGIN_CALENDAR_REWARD_TIME.id }, 
					1,
					calendarRestartTime.ToString()
				);

				createItem.onSuccess = (response) => {
					if (response.items.Count > 0) {
						restartTimeItem = response.items[0];
						
						calendarRestartItemId = response.items[0].item_id;
						inventoryService.AddItemsToCache(response.items);
						Logger.Debug("Created mission viewed list successfully.");
					}
				};

				createItem.onFailure = (response) => {
					Logger.Error("Failed to create viewed data object: " + response.error);
				};

				networkService.ExecuteRequest(createItem);
			}
			// If the item already exists, its id and stored time are loaded; data that does not
			// parse as a long resets the time to 0.
			if (restartTimeItem!=null){
				calendarRestartItemId = restartTimeItem.item_id;
				try{
					calendarRestartTime = long.Parse(restartTimeItem.data);
				}catch{
					calendarRestartTime = 0;
				}
			}

		}
		
		
		private void SetCalendarRestartTime(DateTime time) {
			// Converts to milliseconds since DateTimeUtil.epoch, the same scale that
			// GetServerTimeSinceEpoch comparisons use.
			calendarRestartTime = (long)(time - DateTimeUtil.epoch).TotalMilliseconds;

			if (!string.IsNullOrEmpty(calendarRestartItemId))
			{
				UpdateItemRequestVO updateItem = new UpdateItemRequestVO(
					calendarRestartItemId,
					calendarRestartTime.ToString()
				);
				
				updateItem.onSuccess = (response) => {
					Logger.Debug("Updated calendar restart time successfully.");
				};
				networkService.ExecuteRequest(updateItem);
				// Mirrors the new value into the cached inventory item, so a later
				// InitCalendarRestartTime reads the same time.
				ItemVO curItem = inventoryService.GetItemByTagId(InventoryCategory.LOGIN_CALENDAR_REWARD_TIME.id);
				curItem.data = calendarRestartTime.ToString();
			} else {
				Logger.Error("Failed to save calendar restart time state, no item found!");
			}
		}
		
		private void RewindToOldCycle() {
			if(unclaimedLoginAchievements.Count == 0){
				return;
			}
			// DateTime.Today is the device's local date, not server time. A restart time of
			// yesterday makes the reward read as ready.
			var yesterday = DateTime.Today.AddDays(-1);
			SetCalendarRestartTime(yesterday);
		}
		
		public bool IsLoginCalendarRewardReady()
		{
			bool calendarCanRefreshCycle = false;

			// Retries loading the stored time while none is known; if it is still 0, the reward is
			// treated as ready.
			if(calendarRestartTime == 0) {
				InitCalendarRestartTime();
			}
			if(calendarRestartTime == 0)
			{
				calendarCanRefreshCycle = true;
			}
			else if(calendarRestartTime < serverTime.GetServerTimeSinceEpoch())
			{
				calendarCanRefreshCycle = true;
			}
			return HasNewSeasonStarted() || calendarCanRefreshCycle;

		}

		public IEnumerable<AchievementVO> LoginAchievements() {
			return loginAchievements;
		}
		/// <summary>
		/// Returns null unless the calendar is ready and the first unclaimed achievement is inside
		/// its date window. A date_end of 0 means the window has no end.
		/// </summary>
		public AchievementVO ReadyToClaimLoginAchievement() {

			//NOTE: calendar code assumes achievements are ordered by date begin from earliest to latest
			if (!IsLoginCalendarRewardReady()) {
				return null;
			}

			AchievementVO rewardAchievement = rewardsService
												.UnclaimedAchievements(loginAchievements)
												.FirstOrDefault();
			if (rewardAchievement == null) {
				return null;
			}

			if(rewardAchievement.date_begin > serverTime.GetServerTimeSinceEpoch() ||
					(rewardAchievement.date_end != 0 && rewardAchievement.date_end < serverTime.GetServerTimeSinceEpoch())){
							return null;
			}
			return rewardAchievement;
		}

		public Promise<List<ProductRecordVO>> LoginAchievementsRewards(string productEntryId) {
			List<ProductRecordVO> rewards = new List<ProductRecordVO>();
			Promise<List<ProductRecordVO>> rewardPromise = new Promise<List<ProductRecordVO>>();	
			
			// TryGetValue sets rewards to null on a miss, and an empty cached list is fetched
			// again too.
			loginAchievementsRewards.TryGetValue(productEntryId, out rewards);
			if(rewards == null || rewards.Count == 0) {
				// The promise is dispatched once for each returned entry; a failed or empty
				// response returns without dispatching.
				productService.RequestProductEntry(productEntryId, null, (productResponse, success) =>{
													if(!success || productResponse == null || productResponse.items == null) return;
													foreach(ProductEntryVO rawRewardEntry in productResponse.items) {
															loginAchievementsRewards[rawRewardEntry.id] 
																= rawRewardEntry.product_records;
															rewardPromise.Dispatch(loginAchievementsRewards[rawRewardEntry.id]);
													}
												}
										);
			} else {
				// Cached records are dispatched at once, before the promise is returned.
				rewardPromise.Dispatch(loginAchievementsRewards[productEntryId]);
			}

			return rewardPromise;
		}

		public LeaderboardVO GetLeaderboardVO()	{
			return leaderboard;
		}

		/// <summary>
		/// Returns null when no generic reward entry has arrived yet for this id.
		/// </summary>
		public ProductEntryVO GetGenericRewardForEntryId(string productEntryId) {
			ProductEntryVO productEntry = null;
			genericRewardEntryIds.TryGetValue(productEntryId, out productEntry);
			return productEntry;
		}
	}
}
