/*
 * Keeps an in-memory map of quest records built from inventory items in the quest category, and
 * answers queries and server actions on them. Quest data arrives by a full inventory fetch through
 * UpdateQuests, by targeted refetches when a quest notification lists item ids, and by the
 * inventory items returned from redeem, activate and purchase requests. Each path deserializes
 * item JSON into QuestVO, carries the viewed flag over from the previous map, keeps the five
 * recognized quest types, then schedules local notifications for the daily cycle timer and a
 * locked login quest. Query methods filter the current map by type and state, so they reflect the
 * last processed update. PostConstruct must run first, since it creates the map and subscribes to
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using strange.extensions.promise.impl;


namespace RalveZa
{
    public class QuestService : IQuestService
    {
		[Inject]
		public IInventoryService inventoryService { get; set; }

		[Inject]
		public IMessageService messageService { get; set; }

		[Inject]
		public INetworkService networkService { get; set; }

		[Inject]
		public IOperationExecutor executor { get; set; }

		[Inject]
		public UpdateBalanceSignal updateBalanceSignal { get; set; }

		[Inject]
		public RefreshBadgesSignal refreshBadgesSignal { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public NotificationServiceSignal notificationServiceSignal { get; set; }

		[Inject]
		public VisualNotificationSignal visualNotificationSignal { get; set; }

		[Inject]
		public QuestServiceNotificationRefreshSignal questServiceNotificationRefreshSignal { get; set; }

		[Inject]
		public IAchievementDataProvider achievementData { get ; set; }

		[Inject]
		public IProductCatalogDataProvider productCatalogData { get; set; }

		[Inject]
		public IServerTimeService serverTimeService { get; set; }

		[Inject]
		public IRewardsService rewardsService { get; set; }

		[Inject]
		public ILocalNotificationService localNotificationService { get; set; }

		[Inject]
		public IUserModel userModel { get; set; }

		/// <summary>
		/// Quests keyed by item id; a full fetch replaces the whole map, while a targeted fetch or
		/// merge updates entries in place.
		/// </summary>
		private Dictionary<string, QuestVO> quests;
        /// <summary>
        /// Built lazily on the first QuestCatalog call and not rebuilt afterwards.
        /// </summary>
        private Dictionary<string, AchievementVO> questCatalog;

        private bool hasGachaFullWarningBeenShownInternal;

		/// <summary>
		/// Set while a redeem request is in flight, so a second RedeemQuest call is refused until
		/// the success or failure callback clears it; activate and purchase do not check it.
		/// </summary>
		private bool redeemingQuest;

		/// <summary>
		/// Ids of local notifications already scheduled, derived from expiry timestamps, so
		/// processing the same timer again does not schedule it twice.
		/// </summary>
		private List<int> localNotifsCreated = new List<int>();

		/// <summary>
		/// Read from the inventory cache on every access, with no network request.
		/// </summary>
		private List<ItemVO> questItems
        {
			get
            {
				return inventoryService.GetItemsByTagId(InventoryCategory.QUEST_MANAGER.id);
			}
        }

        [PostConstruct]
        public void PostConstruct()
        {
			quests = new Dictionary<string, QuestVO>();
			RegisterListeners();
		}

		private void RegisterListeners()
        {
			// Only QUESTS notifications act; OnQuestNotifications ignores every other type.
			notificationServiceSignal.AddListener(OnQuestNotifications);
        }

		private void OnQuestNotifications(NotificationType notifType, List<string> items)
        {
			if (notifType == NotificationType.QUESTS)
            {
				RetrieveQuestsWithIds(items);
            }
        }

		public void RetrieveQuestsWithIds(List<string> ids)
        {
			if (ids == null || ids.Count == 0)
            {
				return;
            }

			// Fetched items are merged into the existing map rather than replacing it, so quests
			// not named in ids keep their entries.
			inventoryService.RequestInventoryItems(new GetItemRequestVO(ids, null, null, null, null)).Then(UpdateQuestsWithIds);
        }

		private void UpdateQuestsWithIds(List<ItemVO> updatedQuestItems)
        {
			// Passing the live map as the old quests lets each item read its previous viewed flag
			// before its entry is overwritten.
			ProcessQuestUpdate(updatedQuestItems, quests);

			questServiceNotificationRefreshSignal.Dispatch();
		}

		public void Init()
		{
			UpdateQuests();
		}

		/// <summary>
		/// The promise is dispatched after OnQuestsRetrieved has run, so listeners see the updated
		/// map; on failure the map is left as it was and false is dispatched. A passed item goes
		/// into the cache before the inventory is read.
		/// </summary>
		public Promise<bool> UpdateQuests(bool requestRemote = true, ItemVO item = null)
        {
			Promise<bool> questsRetrievedPromise = new Promise<bool>();
			if (item != null)
            {
				inventoryService.AddItemToCache(item);
			}

			inventoryService.RequestInventory(InventoryCategory.QUEST_MANAGER, (List<ItemVO> questItems, bool success) => 
			{
				OnQuestsRetrieved(questItems, success);
				questsRetrievedPromise.Dispatch(success);
			}, requestRemote);

			return questsRetrievedPromise;
		}

		private void OnQuestsRetrieved(List<ItemVO> questItems, bool success)
        {
			if (!success)
            {
				Logger.Error("Quest retrieval failed!");
				return;
            }

			ProcessQuests(questItems);
		}

		private void ProcessQuests(List<ItemVO> questItems)
        {
			// Swaps in a fresh empty map, so quests missing from the new item list drop out, while
			// the old map still supplies viewed flags.
			Dictionary<string, QuestVO> oldQuests = this.quests;
			quests = new Dictionary<string, QuestVO>();
			ProcessQuestUpdate(questItems, oldQuests);
		}

		private void ProcessQuestUpdate(List<ItemVO> questItems, Dictionary<string, QuestVO> oldQuests)
		{
			bool refreshLoginTab = false;

			foreach (ItemVO itemVO in questItems)
			{
				QuestVO quest = JsonConvert.DeserializeObject<QuestVO>(itemVO.data);
				quest.item_id = itemVO.item_id;
				quest.date_created = itemVO.date_created;
				// Viewed is sticky: true if the old entry was viewed or the server item carries
				// the viewed tag. Example: old entry viewed, item lacks the tag, result is still
				// true.
				if (oldQuests != null && oldQuests.ContainsKey(quest.item_id))
				{
					quest.viewed = oldQuests[quest.item_id].viewed || itemVO.tag_ids.Contains(QuestConstants.QUEST_VIEWED_TAG_ID);
				}
                else
                {
					quest.viewed = itemVO.tag_ids.Contains(QuestConstants.QUEST_VIEWED_TAG_ID);
				}

				// Quests of any other type are logged and left out of the map, so no query returns
				// them.
				if (quest.type == QuestConstants.QUEST_DAILY ||
					quest.type == QuestConstants.QUEST_LOGIN ||
					quest.type == QuestConstants.QUEST_GACHA ||
					quest.type == QuestConstants.QUEST_LEADERBOARD_REWARD ||
					quest.type == QuestConstants.QUEST_SKIRMISH_REWARD)
				{
					// A login or gacha quest in the batch sets a flag, and a single badge refresh
					// is dispatched after the loop.
					if (quest.type == QuestConstants.QUEST_LOGIN || quest.type == QuestConstants.QUEST_GACHA)
                    {
						refreshLoginTab = true;
                    }

					quests[quest.item_id] = quest;
				}
				else
				{
					Logger.Warn("Unknown quest type: " + quest.type);
				}
			}
			if (refreshLoginTab)
            {
				refreshBadgesSignal.Dispatch();
            }

			// Both notification steps read the map, so they run after it has been filled.
			UpdateQuestNotifications();
			UpdateSupplyDropNotifications();
		}

		/// <summary>
		/// Schedules one reminder for the end of the current daily quest cycle, and only while
		/// fewer daily quests are present than the configured limit.
		/// </summary>
		private void UpdateQuestNotifications()
        {
			ItemVO timerItem = inventoryService.GetItemByTagId(InventoryCategory.QUEST_CYCLE_TIMERS.id);
			if (timerItem == null || timerItem.data == null)
            {
				return;
			}

			if (DailyQuests().Count >= GameProperties.dailyQuestLimit)
            {
				return;
            }

			QuestCycleTimer cycleTimer = JsonConvert.DeserializeObject<QuestCycleTimer>(timerItem.data);
			if (cycleTimer != null)
            {
				// Example: an expiry 5000 ms after current server time gives a delay of 5.0
				// seconds.
				long remainingMs = cycleTimer.quest_cycle_time_expires - serverTimeService.GetServerTimeSinceEpoch();
				float remainingSeconds = remainingMs / 1000f;
				// The notification id comes from the expiry timestamp cast to int and made
				// non-negative, so the same expiry yields the same id and is scheduled once.
				int uid = (int)cycleTimer.quest_cycle_time_expires;
				if (uid < 0)
                {
					uid = -uid;
                }

				if (!localNotifsCreated.Contains(uid))
                {
					localNotificationService.ScheduleLocalNotification(Localization.Get("QUEST_NOTIF_TITLE"), Localization.Get("QUEST_NOTIF_MESSAGE"), remainingSeconds, uid);
					localNotifsCreated.Add(uid);
				}
			}
		}

		private void UpdateSupplyDropNotifications()
		{
			// Checks only the first login quest found, and schedules only while it is locked and
			// its unlock time is still ahead.
			QuestVO sdQuest = AnyLoginQuest();
			if (sdQuest != null && sdQuest.state == QuestConstants.QUEST_STATE_LOCKED)
			{
				long remainingMs = sdQuest.time_lock - serverTimeService.GetServerTimeSinceEpoch();
				if (remainingMs > 0)
				{
					float remainingSeconds = remainingMs / 1000f;
					int uid = (int)sdQuest.time_lock;
					if (uid < 0)
					{
						uid = -uid;
					}

					if (!localNotifsCreated.Contains(uid))
					{
						localNotificationService.ScheduleLocalNotification(Localization.Get("QUEST_SUPPLYDROP_NOTIF_TITLE"), Localization.Get("QUEST_SUPPLYDROP_NOTIF_MESSAGE"), remainingSeconds, uid);
						localNotifsCreated.Add(uid);
					}
				}
			}
		}

		public List<QuestVO> DailyQuests()
        {
			// Ready and locked daily quests, oldest first; the daily counts and the checklist
			// lookup build on this list.
			return quests.Values.Where(o => o.type == QuestConstants.QUEST_DAILY && (o.state == QuestConstants.QUEST_STATE_READY || o.state == QuestConstants.QUEST_STATE_LOCKED)).OrderBy(o => o.date_created).ToList();
		}

		public List<QuestVO> LoginQuests()
        {
			// Unlike the daily list, only ready login quests are included.
			return quests.Values.Where(o => o.type == QuestConstants.QUEST_LOGIN && o.state == QuestConstants.QUEST_STATE_READY).OrderBy(o => o.date_created).ToList();
		}

		public QuestVO AnyLoginQuest()
		{
			// Any state, with no ordering applied, so with several login quests the one returned
			// depends on dictionary enumeration.
			return quests.Values.Where(o => o.type == QuestConstants.QUEST_LOGIN).FirstOrDefault();
		}

		public List<QuestVO> LeaderboardRewardQuests()
		{
			return quests.Values.Where(o => o.type == QuestConstants.QUEST_LEADERBOARD_REWARD && o.state == QuestConstants.QUEST_STATE_READY).OrderBy(o => o.date_created).ToList();
		}

		public List<QuestVO> GachaQuests()
        {
			return quests.Values.Where(o => o.type == QuestConstants.QUEST_GACHA && (o.state == QuestConstants.QUEST_STATE_READY || o.state == QuestConstants.QUEST_STATE_LOCKED)).OrderBy(o => o.date_created).ToList();
		}

		public Dictionary<string, QuestVO> SkirmishRewardQuests()
		{
			// Returns a new dictionary, so changes by the caller do not alter the service's map.
			return quests.Where(quest => quest.Value.type == QuestConstants.QUEST_SKIRMISH_REWARD && quest.Value.state == QuestConstants.QUEST_STATE_READY)
				.ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		public QuestVO CurrentLoginQuest()
		{
			// The oldest ready login quest is the current one, since LoginQuests sorts by creation
			// date.
			List<QuestVO> allQuests = LoginQuests();
			if (allQuests != null && allQuests.Count > 0)
            {
				return allQuests[0];
			}

			Logger.Log("No current login quests available");
			return null;
		}

		public void RedeemQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null)
        {
			// A redeem already in flight blocks this call; the guard is cleared only by the
			// request callbacks.
			if (quests[itemId] == null || 
				redeemingQuest)
            {
				Logger.Error("Trying to redeem a quest that doesn't exist or is not in the ready state: " + itemId);
				return;
            }
			redeemingQuest = true;

			QuestRequestVO request = new QuestRequestVO(itemId);
			request.onSuccess = (QuestResponseVO responseVO) =>
			{
				// Clears the guard before processing the response; success merges the returned
				// items and rebuilds the map before the handler runs, so quests[itemId] passed to
				// it is the refreshed record.
				redeemingQuest = false;
				OnQuestRequestSuccess(responseVO);

				if (questRedeemedHandler != null)
				{
					questRedeemedHandler(responseVO.currency_balance, responseVO.inventory_items, quests[itemId], true);
				}
			};
			request.onFailure = (QuestResponseVO responseVO) =>
			{
				redeemingQuest = false;
				// Failure shows the server's return info, error and method to the user, then
				// reports false with no balance or items.
				string errorString = $"return info: {responseVO.return_info} error: {responseVO.error} url: {responseVO.method}";
				messageService.ShowError(errorString, true);

				if (questRedeemedHandler != null)
				{
					questRedeemedHandler(null, null, quests[itemId], false);
				}
			};
			networkService.ExecuteRequest(request);
		}

        /// <summary>
        /// For each unviewed daily quest, sends a tag update adding the viewed tag and marks it
        /// viewed locally without waiting for the response; the sticky merge keeps it viewed across
        /// later fetches.
        /// </summary>
        public void SetDailyQuestsViewedTag()
        {
            foreach (QuestVO quest in DailyQuests())
			{
				if (quest.viewed)
				{
					continue;
				}

				string viewedItemId = quest.item_id;
				UpdateItemRequestVO request;

				{
					List<string> newTagIds = new List<string>();
					newTagIds.Add(QuestConstants.QUEST_VIEWED_TAG_ID);
					request = new UpdateItemRequestVO(viewedItemId, null, null, newTagIds);
				}

				networkService.ExecuteRequest<ItemResponseVO>(request);

				quest.viewed = true;
			}
        }

        /// <summary>
        /// True when any ready or locked daily quest has fulfilled progress or has not been viewed;
        /// false for an empty list.
        /// </summary>
        public bool HasNewOrCompletedDailyQuest()
        {
            var dailyQuests = DailyQuests();
			if (dailyQuests == null || dailyQuests.Count == 0)
			{
				return false;
			}

			foreach(QuestVO currentQuest in dailyQuests)
			{
				if(currentQuest.isQuestProgressFulfilled || currentQuest.viewed == false)
                {
					return true;
                }
			}

			return false;
        }

        public void ActivateQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null)
        {
            if (quests[itemId] == null)
            {
                Logger.Error("Trying to activate a quest that doesn't exist or is not in the ready state: " + itemId);
                return;
            }

            // Activation is sent as an action named activate with an empty value, and the response
            // is processed like a redeem.
            Dictionary<string, string> actions = new Dictionary<string, string>();
            actions.Add("activate", string.Empty);

            QuestRequestVO request = new QuestRequestVO(itemId);
            request.actions = actions;
            request.onSuccess = (QuestResponseVO responseVO) =>
            {
                OnQuestRequestSuccess(responseVO);

                if (questRedeemedHandler != null)
                {
                    questRedeemedHandler(responseVO.currency_balance, responseVO.inventory_items, quests[itemId], true);
                }
            };
            request.onFailure = (QuestResponseVO responseVO) =>
            {
                string errorString = "return info: " + responseVO.return_info + " error: " + responseVO.error + " url: " + responseVO.method;
                messageService.ShowError(errorString, true);

                if (questRedeemedHandler != null)
                {
                    questRedeemedHandler(null, null, quests[itemId], false);
                }
            };
            networkService.ExecuteRequest(request);
        }

        public void PurchaseQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null)
        {
			PurchaseQuestWithActivation(itemId, false, questRedeemedHandler);
        }

		public void ActivateAndPurchaseQuest(string itemId, QuestRedeemedHandler questRedeemedHandler = null)
        {
			PurchaseQuestWithActivation(itemId, true, questRedeemedHandler);
		}

		/// <summary>
		/// Purchase and activate-and-purchase share this path; includeActive adds activate ahead of
		/// purchase in the actions sent.
		/// </summary>
		private void PurchaseQuestWithActivation(string itemId, bool includeActive, QuestRedeemedHandler questRedeemedHandler = null)
        {
			if (quests[itemId] == null)
			{
				Logger.Error("Trying to purchase a quest that doesn't exist or is not in the ready state: " + itemId);
				return;
			}

			// The quest is marked completed locally before the request is sent, so ready-state
			// queries drop it at once; it keeps that state on failure until the next rebuild from
			// server data.
			quests[itemId].state = QuestConstants.QUEST_STATE_COMPLETED;

			Dictionary<string, string> actions = new Dictionary<string, string>();
			if (includeActive)
            {
				actions.Add("activate", string.Empty);
			}
			actions.Add("purchase", string.Empty);

			// The request carries the quest's price along with the actions.
			QuestRequestVO request = new QuestRequestVO(itemId, actions, quests[itemId].price);
			request.onSuccess = (QuestResponseVO responseVO) =>
			{
				OnQuestRequestSuccess(responseVO);

				if (questRedeemedHandler != null)
				{
					questRedeemedHandler(responseVO.currency_balance, responseVO.inventory_items, quests[itemId], true);
				}
			};
			request.onFailure = (QuestResponseVO responseVO) =>
			{
				string errorString = "return info: " + responseVO.return_info + " error: " + responseVO.error + " url: " + responseVO.method;
				messageService.ShowError(errorString, true);

				if (questRedeemedHandler != null)
				{
					questRedeemedHandler(null, null, quests[itemId], false);
				}
			};
			networkService.ExecuteRequest(request);
		}

		private void OnQuestRequestSuccess(QuestResponseVO responseVO)
        {
			// Both returned item lists go into the cache, then the whole map is rebuilt from
			// cached quest items with no further network call.
			inventoryService.AddItemsToCache(responseVO.inventory_items);
			inventoryService.AddItemsToCache(responseVO.updated_inventory_items);
			ProcessQuests(questItems);
		}

		public void QuestProgress(string itemId)
		{
		}

		/// <summary>
		/// Filters achievement data to entries tagged with the quest catalog tag; Dictionary.Add
		/// throws on a duplicate achievement id.
		/// </summary>
		public Dictionary<string, AchievementVO> QuestCatalog()
        {
			if (questCatalog == null)
            {
				questCatalog = new Dictionary<string, AchievementVO>();
				foreach (AchievementVO achievementVO in achievementData)
                {
					if (achievementVO.tag_ids != null && achievementVO.tag_ids.Contains(QuestConstants.QUEST_CATALOG_TAG_ID))
                    {
						questCatalog.Add(achievementVO.id, achievementVO);
                    }
                }
            }

			return questCatalog;
        }

        public void UpdateQuestItemReward(string questId, ProductRecordVO rewardRecordVO)
        {
            if (!quests.ContainsKey(questId))
            {
                return;
            }

            var quest = quests[questId];
            // True when any record in any reward list has a different id. Example: records [[A]]
            // with A given is false, so nothing is sent; [[A, B]] with A given is true.
            bool shouldUpdateServer = quest.reward_records.Any(rewardRecordList => rewardRecordList.Any(rewardRecord=> rewardRecord.id != rewardRecordVO.id));
            if (shouldUpdateServer)
            {
                // The first reward list is replaced by the single given record, then the whole
                // quest is serialized and sent back, and the returned items are refetched into the
                // map on success.
                quest.reward_records[0].Clear();
                quest.reward_records[0].Add(rewardRecordVO);

                UpdateItemRequestVO updateItemRequestVO = new UpdateItemRequestVO(quest.item_id, JsonConvert.SerializeObject(quest));
                updateItemRequestVO.onSuccess = obj =>
                {
                    RetrieveQuestsWithIds(obj.items.Select(item => item.item_id).ToList());
                };

                networkService.ExecuteRequest(updateItemRequestVO);
            }
        }

        /// <summary>
        /// Returns an empty string for an unknown quest and null when the rewarded_video key is
        /// already present; otherwise it adds that key locally before building the URL, so a second
        /// call returns null.
        /// </summary>
        public string GetQuestUpdateItemRewardUrl(string questId)
        {
            if (!quests.ContainsKey(questId))
            {
                return string.Empty;
            }

            var quest = quests[questId];
            if (quest.metadata != null && quest.metadata.ContainsKey("rewarded_video"))
            {
                return null;
            }

            quest.metadata.Add("rewarded_video", "true");
            UpdateItemRequestVO updateItemRequestVO = new UpdateItemRequestVO(quest.item_id, JsonConvert.SerializeObject(quest));
            Dictionary<string, string> postData = new Dictionary<string, string>();
            // The post data holds the serialized quest and the session token, or an empty token
            // when there is no user model, and is appended to the server URL as a query string.
            postData = NetworkUtil.CreatePostData<ItemResponseVO>(updateItemRequestVO, userModel == null ? string.Empty : userModel.turboSessionToken);
            string postString = NetworkUtil.GetPostDataAsString(postData);
            postString = GameProperties.serverUrl + updateItemRequestVO.method + "?" + postString;
            return postString;
        }

		/// <summary>
		/// Collects catalog products for every record across all reward lists, logging and skipping
		/// ids the catalog does not contain.
		/// </summary>
		public List<ProductVO> GetRewardProducts(string itemId)
        {
			List<ProductVO> products = new List<ProductVO>();

			if (quests[itemId] == null)
            {
				Logger.Error("Trying to get reward for non-existent quest!");
				return products;
            }

			QuestVO quest = quests[itemId];
			foreach (List<ProductRecordVO> productRecordList in quest.reward_records)
            {
				foreach (ProductRecordVO productRecord in productRecordList)
                {
					if (productCatalogData.ContainsKey(productRecord.id))
                    {
						products.Add(productCatalogData[productRecord.id]);
                    }
                    else
                    {
						Logger.Warn("Non-existent product ID used as quest reward: " + productRecord.id);
                    }
                }
            }

			return products;
        }

		public QuestVO GetQuestForItem(string itemId)
        {
			// The dictionary indexer throws KeyNotFoundException for an unknown id;
			// GetQuestForItemSafe returns null instead.
			return quests[itemId];
        }

		public QuestVO GetQuestForItemSafe(string itemId)
		{
			QuestVO quest;
			quests.TryGetValue(itemId, out quest);
			return quest;
		}

		/// <summary>
		/// The oldest gacha quest that is both activated and locked, or null.
		/// </summary>
		public QuestVO GetCurrentGachaTimerUnlockQuest()
        {
			foreach (QuestVO gachaQuest in GachaQuests())
            {
				if (gachaQuest.IsActivated && gachaQuest.state == QuestConstants.QUEST_STATE_LOCKED)
                {
					return gachaQuest;
                }
            }

			return null;
        }

        public List<QuestVO> ActivatedAndTimeLockedGacha()
        {
            // Activated gacha quests whose metadata has a time_lock_duration key, in creation
            // order.
            return GachaQuests()
				.Where(q=>q.IsActivated)
                .Where(q2=>q2.metadata.ContainsKey("time_lock_duration"))
                .ToList();
        }

        /// <summary>
        /// Returns -1 when no such quest exists, otherwise milliseconds from server time to the
        /// earliest time_lock, which is negative once that time has passed.
        /// </summary>
        public long GetMinTimeToUnlockGacha()
        {
            var gachaQuests = ActivatedAndTimeLockedGacha();
            if(gachaQuests== null || gachaQuests.Count == 0)
            {
                return -1;
            }

            var minLock = gachaQuests.Min(q => q.time_lock);
            return minLock - serverTimeService.GetServerTimeSinceEpoch();
        }

		/// <summary>
		/// Counts gacha inventory items plus ready gacha quests, plus one when a locked quest
		/// exists but none is activated and locked. Example: 2 items, 1 ready, 1 locked and not
		/// activated gives 4; if that locked quest is activated, 3.
		/// </summary>
		public int NumGachasReadyToOpen()
        {
			int numGachaToOpen = 0;
			List<ItemVO> gachaItems = inventoryService.GetItemsByTagId(InventoryCategory.GACHA.id);
			numGachaToOpen += gachaItems.Count;

			bool haveALockedQuest = false;
			bool doesHaveAnyGachaTimerUnlockActivated = false;
			foreach (QuestVO gachaQuest in GachaQuests())
            {
				if (gachaQuest.state == QuestConstants.QUEST_STATE_READY)
                {
					numGachaToOpen++;
				}
				else
                {
					haveALockedQuest = true;
				}

				if (gachaQuest.IsActivated && gachaQuest.state == QuestConstants.QUEST_STATE_LOCKED)
                {
					doesHaveAnyGachaTimerUnlockActivated = true;
				}
			}

			if (haveALockedQuest && doesHaveAnyGachaTimerUnlockActivated == false)
            {
				numGachaToOpen++;
			}

			return numGachaToOpen;
		}

		public int NumSupplyDropsReady()
        {
			QuestVO anyLoginQuest = AnyLoginQuest();
			// One supply drop is ready when the first login quest exists and is neither locked nor
			// completed.
			if (anyLoginQuest == null ||
				anyLoginQuest.state == QuestConstants.QUEST_STATE_LOCKED ||
				anyLoginQuest.state == QuestConstants.QUEST_STATE_COMPLETED)
            {
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Returns -1 when no supply drop is ready, otherwise the raw time_lock value of the login
		/// quest rather than a remaining duration.
		/// </summary>
		public long GetTimeToUnlockSupplyDrop()
        {
			if (NumSupplyDropsReady() < 1)
            {
				return -1;
            }
			QuestVO anyLoginQuest = AnyLoginQuest();
			return anyLoginQuest.time_lock;
		}

		public int NumDailyQuestsReady()
        {
			int numReady = 0;

			foreach (QuestVO dailyQuest in DailyQuests())
            {
				if (dailyQuest.state == QuestConstants.QUEST_STATE_READY)
                {
					numReady++;
				}
			}

			return numReady;
		}

		public int NumDailyQuestsIncompleteNew()
        {
			// Because DailyQuests holds only ready and locked quests, this counts unviewed locked
			// ones.
			return DailyQuests().Where(q => q.state != QuestConstants.QUEST_STATE_READY && q.viewed == false).Count();
		}

		public int NumDailyQuestsNew()
        {
			int numNew = 0;

			foreach (QuestVO dailyQuest in DailyQuests())
			{
				if (!dailyQuest.viewed)
				{
					numNew++;
				}
			}

			return numNew;
		}

		/// <summary>
		/// Slots count as full once the gacha quest count reaches the limit; a count above it is
		/// logged and still reported as full.
		/// </summary>
		public bool AreGachaSlotsFull()
        {
			int numGacha = GachaQuests().Count;

			if (numGacha > GameProperties.gachaSlotLimit)
            {
				Logger.Warn("Too many Gacha quests exist: " + numGacha.ToString() + ", max is " + GameProperties.gachaSlotLimit.ToString());
            }

			return numGacha >= GameProperties.gachaSlotLimit;
		}

		public bool hasGachaFullWarningBeenShown
		{
			get
            {
				return hasGachaFullWarningBeenShownInternal;
            }

			set
            {
				hasGachaFullWarningBeenShownInternal = value;
            }
		}

		public QuestVO GetChecklistQuest()
        {
			var questList = DailyQuests();
            if (questList == null || questList.Count == 0)
			{
				return null;
			}

			// The oldest ready or locked daily quest whose metadata has the checklist key, or
			// null.
			var checklistList = questList.Where(q => q.metadata != null && q.metadata.ContainsKey(QuestConstants.QUEST_CHECKLIST)).ToList();
			if(checklistList.Count > 0)
            {
				return checklistList[0];
			}
			return null;
        }

		public bool IsChecklistQuestReady()
        {
			QuestVO quest = GetChecklistQuest();
			if (quest == null)
            {
				return false;
            }
			return quest.state == QuestConstants.QUEST_STATE_READY;
        }

		/// <summary>
		/// Milliseconds until the current daily cycle ends; without a timer item, or when its data
		/// deserializes to null, the fixed fallback value is returned.
		/// </summary>
		public long GetTimeUntilNextDailyQuest()
        {
			ItemVO timerItem = inventoryService.GetItemByTagId(InventoryCategory.QUEST_CYCLE_TIMERS.id);
			if (timerItem == null || timerItem.data == null)
            {
				return 86400000L;
            }

			QuestCycleTimer cycleTimer = JsonConvert.DeserializeObject<QuestCycleTimer>(timerItem.data);
			if (cycleTimer != null)
            {
				long remainingMs = cycleTimer.quest_cycle_time_expires - serverTimeService.GetServerTimeSinceEpoch();

				// A past expiry is moved forward by whole cycle lengths until it is no longer
				// negative. Example: expired 1000 ms ago with a 60-second cycle gives 59000.
				while (remainingMs < 0)
				{
					remainingMs += cycleTimer.quest_cycle_time_length * 1000L;
				}

				return remainingMs;
			}

			return 86400000L;
		}
	}
}
