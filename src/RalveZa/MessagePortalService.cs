/*
 * Keeps the client's news and inbox messages, which are stored as inventory items tagged as news
 * with a JSON payload. A news or leaderboard-reward notification, or a direct Init call, requests
 * that inventory. The result rebuilds the newsItems dictionary keyed by item id and refreshes the
 * badges. The query methods then filter that dictionary by type, by start and expiration dates
 * compared with server time, and by view counters. Viewing or collecting an item changes it
 * locally and sends the whole serialized item back as an item update. Until the first successful
 * retrieval, the dictionary is the empty one created in PostConstruct.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

namespace RalveZa
{
	public class MessagePortalService : IMessagePortalService
	{
		/// <summary>
		/// Starts at -1 so that the first updated item always raises it. It only ever moves
		/// forward.
		/// </summary>
		private long timeOfLastNewsView = -1;
		private Dictionary<string, NewsItemVO> newsItems;
		private bool hasForceShownNews = false;

		[Inject]
		public NotificationServiceSignal notificationServiceSignal { get; set; }

		[Inject]
		public IInventoryService inventoryService { get; set; }

		[Inject]
		public IPauseDetectionService pauseDetectionService { get; set; }

		[Inject]
		public IServerTimeService serverTimeService { get; set; }

		[Inject]
		public INetworkService networkService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IBadgesService badgesService { get; set; }

		[Inject]
		public IQuestService questService { get; set; }

		private List<ItemVO> newsInventoryItems
		{
			get { return inventoryService.GetItemsByTagId(InventoryCategory.NEWS_ITEM.id); }
		}

		[PostConstruct]
		public void PostConstruct()
		{
			// Creating the dictionary before any retrieval lets the query methods run on an empty
			// set.
			newsItems = new Dictionary<string, NewsItemVO>();
			RegisterListeners();
		}

		private void RegisterListeners()
		{
			notificationServiceSignal.AddListener(OnNewsNotification);
		}

		private void OnNewsNotification(NotificationType notifType, List<string> items)
		{
			if (notifType == NotificationType.NEWS ||
			    notifType == NotificationType.LEADERBOARD_REWARD)
			{
				Logger.Info("News notification received! Refreshing!");
				Init();
			}
		}

		public void Init()
		{
			inventoryService.RequestInventory(InventoryCategory.NEWS_ITEM, OnNewsRetrieved, true);
		}

		private void OnNewsRetrieved(List<ItemVO> newsItemsRetrieved, bool success)
		{
			if (!success)
			{
				Logger.Error("News retrieval failed!");
				return;
			}

			ProcessNewsItems(newsItemsRetrieved);
		}

		private void ProcessNewsItems(List<ItemVO> newsItemsRetrieved)
		{
			// A new dictionary is built, so items missing from the latest response disappear. If
			// the same item_id appears twice, the later one wins.
			newsItems = new Dictionary<string, NewsItemVO>();

			foreach (ItemVO itemVO in newsItemsRetrieved)
			{
				NewsItemVO newsItem = JsonConvert.DeserializeObject<NewsItemVO>(itemVO.data);
				// The id and creation date from the inventory item override whatever the JSON
				// payload held.
				newsItem.item_id = itemVO.item_id;
				newsItem.date_created = itemVO.date_created;

				//treat items with a tag of inbox_message as type inbox
				if (itemVO.tag_ids.Contains("inbox_message"))
				{
					newsItem.type = "inbox";
				}

				newsItems[newsItem.item_id] = newsItem;

				// Only items changed after creation count. For example, an item created and
				// updated at 100 is skipped, while one updated at 250 raises -1 to 250.
				if (itemVO.date_updated > timeOfLastNewsView &&
				    itemVO.date_updated != itemVO.date_created)
				{
					timeOfLastNewsView = itemVO.date_updated;
				}
			}
			badgesService.UpdateKnownBadges();
		}

		private bool AreNewsEnabled()
		{
			bool newsEnabled = false;
			// News is enabled when at least one keycard carries the news_enabled tag.
			List<ItemVO> keycards = inventoryService.GetItemsByTagId(InventoryCategory.KEYCARD.id);
			foreach (ItemVO kc in keycards)
			{
				if (kc.tag_ids.Contains("news_enabled"))
				{
					newsEnabled = true;
				}
			}
			return newsEnabled;
		}

		public bool AreThereNewsItemsToShow()
		{
			// The checks run in order: global skip flag, keycard, then whether a match is loaded.
			// Only after those is each item tested.
			if (GameProperties.skipNews)
			{
				return false;
			}

			//if we don't have a name yet, we cant show news.
			if (!AreNewsEnabled())
			{
				Logger.Info("Name has not been entered, skipping News item.");
				return false;
			}

			if (currentMatchService.currentMatch != null)
			{
				Logger.Info("Skipping news to load match");
				return false;
			}

			foreach (NewsItemVO item in newsItems.Values)
			{
				if (ShouldItemBeShown(item))
				{
					return true;
				}
			}

			return false;
		}

		private bool ShouldItemBeShown(NewsItemVO item)
		{
			// The news filter excludes inbox items and items without metadata.
			if (item.type == "inbox")
			{
				return false;
			}
			
			if (item.metadata == null)
			{
				return false;
			}

			if (item.metadata.ContainsKey("start_date"))
			{
				// long.Parse throws on a value that is not an integer. An item must pass both this
				// metadata start date and the start_date field.
				long start_date = long.Parse(item.metadata["start_date"]);
				if (start_date > serverTimeService.GetServerTimeSinceEpoch())
				{
					return false;
				}
			}

			if (item.start_date > serverTimeService.GetServerTimeSinceEpoch())
			{
				return false;
			}

			if (item.expiration_date < serverTimeService.GetServerTimeSinceEpoch())
			{
				return false;
			}

			return true;
		}

		public NewsItemVO GetCurrentNewsItem()
		{
			//we should show priority items more often! collect up all of the items into dictionaries of priorities
			Dictionary<int, List<string>> defaultItemsDict = new Dictionary<int, List<string>>();
			Dictionary<int, List<string>> highPriorityItemsDict = new Dictionary<int, List<string>>();

			foreach (NewsItemVO item in newsItems.Values)
			{
				if (ShouldItemBeShown(item))
				{
					int itemPriority = (int) item.priority;
					if (item.type == "default")
					{
						if (!defaultItemsDict.Keys.Contains(itemPriority))
						{
							defaultItemsDict[itemPriority] = new List<string>();
						}

						defaultItemsDict[itemPriority].Add(item.item_id);
					}
					else
					{
						if (!highPriorityItemsDict.Keys.Contains(itemPriority))
						{
							highPriorityItemsDict[itemPriority] = new List<string>();
						}

						highPriorityItemsDict[itemPriority].Add(item.item_id);
					}
				}
			}

			//first, if we have any high priority items, pick one of them (more likely to pick a high priority item)
			if (highPriorityItemsDict.Count > 0)
			{
				return SelectFromHighestPriorityItemsInDict(highPriorityItemsDict);
			}

			//otherwise, if we have no high priority items, pick randomly from the default items dict
			if (defaultItemsDict.Count > 0)
			{
				return SelectFromHighestPriorityItemsInDict(defaultItemsDict);
			}

			//if neither dict has any items, we have no items at all that should be shown.
			return null;
		}

		/// <summary>
		/// Picks the largest priority key and then one of its ids at random. Unity's integer
		/// Random.Range excludes the upper bound. For example, {2:[a,b],5:[c]} always returns c,
		/// and {1:[x,y]} returns x or y with equal chance.
		/// </summary>
		private NewsItemVO SelectFromHighestPriorityItemsInDict(Dictionary<int, List<string>> dict)
		{
			if (dict.Count == 0)
			{
				return null;
			}

			int highestPriority = -1;
			foreach (int priority in dict.Keys)
			{
				if (priority > highestPriority)
				{
					highestPriority = priority;
				}
			}

			string itemId = dict[highestPriority][Random.Range(0, dict[highestPriority].Count)];
			return newsItems[itemId];
		}

		public void SetAsViewed(NewsItemVO item)
		{
			IncrementViewedOnNewsItem(item);
		}

		/// <summary>
		/// Increments the counter locally and sends the full item with null callbacks, so the local
		/// change stays even if the update fails. It also records the current server time as the
		/// last news view.
		/// </summary>
		private void IncrementViewedOnNewsItem(NewsItemVO item)
		{
			item.view_counter_current += 1;
			string jsonData = JsonConvert.SerializeObject(item);
			UpdateItemRequestVO updateItemRequest =
				new UpdateItemRequestVO(item.item_id, jsonData, null, null);
			networkService.ExecuteRequest(updateItemRequest);
			timeOfLastNewsView = serverTimeService.GetServerTimeSinceEpoch();
		}

		public List<NewsItemVO> GetAllNewsItems()
		{
			return newsItems.Values.ToList();
		}

		public List<NewsItemVO> GetFilteredNewsItems()
		{
			List<NewsItemVO> allFilteredItems = new List<NewsItemVO>();

			foreach (NewsItemVO item in newsItems.Values)
			{
				if (ShouldItemBeShown(item))
				{
					allFilteredItems.Add(item);
				}
			}

			// Sorts by priority in ascending order, so the lowest priority comes first.
			allFilteredItems.Sort(delegate(NewsItemVO item1, NewsItemVO item2)
			{
				return item1.priority.CompareTo(item2.priority);
			});

			return allFilteredItems;
		}

		public int GetNumUnviewedNewsItems()
		{
			int numNonViewed = 0;
			foreach (NewsItemVO item in newsItems.Values)
			{
				// Counts only items never viewed that also pass the news filter.
				if (item.view_counter_current == 0 && ShouldItemBeShown(item))
				{
					numNonViewed++;
				}
			}

			return numNonViewed;
		}

		/// <summary>
		/// Returns true at most once for each service instance. The flag is set before returning,
		/// so later calls return false even if the caller never showed the news.
		/// </summary>
		public bool ShouldNewsBeForcedToShow()
		{
			//if we've already forced News to show, don't show it again
			if (hasForceShownNews)
			{
				return false;
			}

			List<NewsItemVO> filteredNews = GetFilteredNewsItems();
			//only try to force items that are actually filtered to be shown
			foreach (NewsItemVO item in filteredNews)
			{
				// The "force" key only needs to be present, and only never-viewed items that pass
				// the filter count.
				if (item.metadata != null &&
				    item.metadata.ContainsKey("force") &&
				    item.view_counter_current == 0)
				{
					hasForceShownNews = true;
					return true;
				}
			}

			return false;
		}

		public List<NewsItemVO> GetFilteredInboxItems()
		{
			List<NewsItemVO> filteredInboxItems = new List<NewsItemVO>();

			foreach (NewsItemVO item in newsItems.Values)
			{
				if (ShouldInboxItemBeShown(item))
				{
					filteredInboxItems.Add(item);
				}
			}

			filteredInboxItems.Sort(delegate(NewsItemVO item1, NewsItemVO item2)
			{
				// The comparison is negated so the newest creation date comes first.
				return -item1.date_created.CompareTo(item2.date_created);
			});

			return filteredInboxItems;
		}


		/// <summary>
		/// Unlike the news filter, this one does not require metadata and ignores any metadata
		/// start_date.
		/// </summary>
		private bool ShouldInboxItemBeShown(NewsItemVO item)
		{
			if (item.type != "inbox")
			{
				return false;
			}

			if (item.start_date > serverTimeService.GetServerTimeSinceEpoch())
			{
				return false;
			}

			if (item.expiration_date < serverTimeService.GetServerTimeSinceEpoch())
			{
				return false;
			}

			return true;
		}

		public int GetNumUnviewedInboxItems()
		{
			int numNonViewed = 0;
			foreach (NewsItemVO item in newsItems.Values)
			{
				if (item.type == "inbox" && item.view_counter_current == 0 && ShouldInboxItemBeShown(item))
				{
					numNonViewed++;
				}
			}

			return numNonViewed;
		}

		public void SetInboxItemAsViewed(NewsItemVO item)
		{
			IncrementViewedOnNewsItem(item);
		}

		public void SetInboxItemAsCollected(NewsItemVO item)
		{
			if (item.metadata == null)
			{
				item.metadata = new Dictionary<string, string>();
			}

			// Adds the collected marker with an empty value only once. The view counter and
			// last-view time stay unchanged.
			if (!item.metadata.ContainsKey("collected"))
			{
				item.metadata.Add("collected", string.Empty);
			}

			string jsonData = JsonConvert.SerializeObject(item);
			UpdateItemRequestVO updateItemRequest =
				new UpdateItemRequestVO(item.item_id, jsonData, null, null);
			networkService.ExecuteRequest(updateItemRequest);
		}

	}
}
