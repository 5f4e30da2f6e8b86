/*
 * Polls the server for notification items while the loop runs. A generic poll runs on a timer
 * whose interval depends on whether the current match is still in play, and a match-only poll runs
 * on its own timer during matchmaking. Each response is sorted oldest first and routed by tag.
 * Some items act at once; others are collected into per-type tables keyed by notification id,
 * dispatched as signals after the pass and then deleted on the server. Match tables outlive a
 * single poll, and completed-match entries stay until RemoveNotificationsForMatch removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace RalveZa
{
	public class NotificationService : INotificationService
	{
		[Inject]
		public INetworkService networkService { get; set; }
		[Inject]
		public IMatchService matchService { get; set; }
		[Inject]
		public IInventoryService inventoryService { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }
		[Inject]
		public NotificationServiceSignal notificationServiceSignal { get; set; }
		[Inject]
		public MatchNotificationServiceSignal matchNotificationServiceSignal { get; set; }
		[Inject]
		public LevelChangedNotificationSignal levelChangedNotificationSignal { get; set; }
		[Inject]
		public CredChangeNotificationSignal credChangeNotificationSignal { get; set; }
		[Inject]
		public ShowMatchmakerNotificationSignal showMatchmakerNotificationSignal { get; set; }
		[Inject]
		public RewardReceiveSignal rewardReceiveSignal { get; set; }
		[Inject]
		public IServerTimeService serverTimeService { get; set; }
		[Inject]
		public IOperationExecutor operationExecutor { get; set; }
		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }
		[Inject]
		public AssociateLoginCompleteSignal associateLoginCompleteSignal { get; set; }
		[Inject]
		public CancelMatchmakingSignal cancelMatchmakingSignal { get; set; }
		[Inject]
		public UpdateBalanceSignal updateBalanceSignal { get; set; }
		[Inject]
		public QuitAppSignal quitAppSignal { get; set; }

		/// <summary>
		/// Holds pending match-update notifications, keyed by notification id, with each one's
		/// match id and update sequence. It is kept across polls so a repeated id can be compared
		/// by sequence.
		/// </summary>
		private Dictionary<string, MatchNotification> updatedMatchesNotification = new Dictionary<string, MatchNotification>();
		//Key = notification id, Value = match id
		private Dictionary<string, string> completedMatchesNotification = new Dictionary<string, string>();
		//Key = notification id, Value = match id, this is for direct challenge invites
		private Dictionary<string, string> createdMatchesNotification = new Dictionary<string, string>();
		//Key = notification id, Value = event id, this is for quest updated invites
		private Dictionary<string, string> updatedQuestNotification = new Dictionary<string, string>();
		//Key = notification id, Value = item template id, this is for new messages on news
		private Dictionary<string, string> updatedNewsNotification = new Dictionary<string, string>();
		//Key = notification id, Value = template id, this is for leaderboard rewards
		private Dictionary<string, string> updatedLeaderboardNotification = new Dictionary<string, string>();
		//Key = notification id, Value = board id, payload is the board that was updated
		private Dictionary<string, string> updatedLeaderboardRefreshNotification = new Dictionary<string, string>();
		/// <summary>
		/// Maps match id to the metadata of its latest notification in the current batch. It is
		/// rebuilt at the start of each non-empty UpdateItems call and dispatched as one signal.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> updatedMatchesSet = new Dictionary<string, Dictionary<string, string>>();

		//Internal Timers to keep track of when the next send should happen
		private bool waitingOnResponse;
		/// <summary>
		/// Both timers start at zero, so the first pass sends a generic poll at once. That send
		/// resets matchMakerTimer, so the first matchmaking poll waits a full interval.
		/// </summary>
		private float genericTimer;
		private float matchMakerTimer;
		private bool isRunning;
		/// <summary>
		/// Set by the first client restart item and never cleared here, not even by
		/// StartNotificationLoop.
		/// </summary>
		private bool isRestartDialogVisible;
		
		[PostConstruct]
		public void PostConstruct()
		{
			associateLoginCompleteSignal.AddListener(OnAssociateLoginComplete);
		}

		public void StartNotificationLoop()
		{
			// Starting the loop discards any tracked notifications from an earlier run. The timers
			// and the in-flight flag keep their values.
			updatedMatchesNotification = new Dictionary<string, MatchNotification>();
			completedMatchesNotification = new Dictionary<string, string>();
			createdMatchesNotification = new Dictionary<string, string>();
			updatedQuestNotification = new Dictionary<string, string>();
			updatedNewsNotification = new Dictionary<string, string>();
			updatedLeaderboardNotification = new Dictionary<string, string>();
			updatedLeaderboardRefreshNotification = new Dictionary<string, string>();
			updatedMatchesSet = new Dictionary<string, Dictionary<string, string>>();

			isRunning = true;
			operationExecutor.Execute(UpdateLoop());
		}

		public void PauseNotificationLoop()
		{
			// Stops the loop at its next check without cancelling an in-flight request, whose
			// callbacks still run.
			isRunning = false;
		}

		/// <summary>
		/// A failed associate login stops the loop; a successful one leaves it as is.
		/// </summary>
		void OnAssociateLoginComplete(bool success, LoginResponseVO response)
		{
			if (!success)
			{
				PauseNotificationLoop();
			}
		}

		private IEnumerator UpdateLoop()
		{
			while (isRunning)
			{
				UpdateGenericSend();
				// The matchmaking poll runs in the same pass after the generic one. Because a
				// generic send resets its timer, it does not fire in that same pass.
				if (matchService.IsInMatchMakingState())
				{
					UpdateInMatchMakingStateSend();
				}
				// Yields null between passes, so the executor decides how often a pass runs.
				yield return null;
			}
		}

		private void UpdateGenericSend()
		{
			// Unscaled time keeps polls running when Time.timeScale is zero. Example: a timer at
			// 0.3 with a 0.5 s frame drops to -0.2, and a request is sent.
			genericTimer -= Time.unscaledDeltaTime;

			if (waitingOnResponse || genericTimer > 0)
			{
				return;
			}

			// The local send time is passed, with the receive time, to the server time sync in the
			// callback.
			DateTime startTime = DateTime.Now;
			List<string> tags = new List<string> {ItemType.NOTIFICATION.id};
			GetNotificationItemRequestVO request = new GetNotificationItemRequestVO(tags);
			request.onSuccess = (responseVO) =>
			{
				serverTimeService.SyncServerTime(startTime, DateTime.Now, responseVO.items);
				UpdateItems(responseVO.items);
				waitingOnResponse = false;
			};
			request.onFailure = (responseVO) =>
			{
				HandleFailed(responseVO);
				waitingOnResponse = false;
			};
			networkService.ExecuteRequest(request);
			// Set after the request is queued. Whether later polls wait for this reply depends on
			// the game setting, and either callback clears it.
			waitingOnResponse = GameProperties.notificationWaitOnResponse;

			//Determine what our next generic time should be
			if (currentMatchService.HasCurrentMatch())
			{
				MatchModel currentMatch = currentMatchService.currentMatch;
				// The match counts as in play while it is not surrendered, has no winner and is
				// not complete on the server. Only then is the in-match interval used.
				bool shouldUseInMatchTime = (!currentMatch.isSurrender && string.IsNullOrEmpty(currentMatch.winnerId)) && !currentMatch.serverState.isComplete;

				genericTimer = shouldUseInMatchTime ? GameProperties.notificationInMatchTime : GameProperties.notificationGenericTime;
			}
			else
			{
				genericTimer = GameProperties.notificationGenericTime;
			}

			//Reset Timer so there is no back logged calls
			matchMakerTimer = GameProperties.notificationMatchMakerTime;
		}

		private void UpdateInMatchMakingStateSend()
		{
			matchMakerTimer -= Time.unscaledDeltaTime;
			if (waitingOnResponse || matchMakerTimer > 0)
			{
				return;
			}

			DateTime startTime = DateTime.Now;
			// Only match created, updated and completed items are asked for, so matchmaking
			// results arrive between generic polls.
			List<string> tags = new List<string> { ItemType.MATCH_CREATED.id, ItemType.MATCH_UPDATED.id, ItemType.MATCH_COMPLETED.id};
			GetNotificationItemRequestVO request = new GetNotificationItemRequestVO(tags);
			request.onSuccess = (responseVO) =>
			{
				serverTimeService.SyncServerTime(startTime, DateTime.Now, responseVO.items);
				UpdateItems(responseVO.items);
				waitingOnResponse = false;
			};
			request.onFailure = (responseVO) =>
			{
				HandleFailed(responseVO);
				waitingOnResponse = false;
			};
			networkService.ExecuteRequest(request);
			waitingOnResponse = GameProperties.notificationWaitOnResponse;

			//next matchmaking event interval
			matchMakerTimer = GameProperties.notificationMatchMakerTime;
		}

		public void SendNudgePushNotification(string matchId, NudgeHandler onNudgeHandler)
		{
			SendPushNotificationVO request = new SendPushNotificationVO(matchId);
			
			// Success and failure take the same path: the match's nudge timer is pushed to
			// Int64.MaxValue and the handler is told true. With no handler, the reply is ignored.
			request.onSuccess = (responseVO) =>
			{
				if (onNudgeHandler != null)
				{
					MatchVO match = matchService.GetMatchById(matchId, false);
					match.nudge_timer = Int64.MaxValue;
					onNudgeHandler(match, true);
				}
			};

			request.onFailure = (responseVO) =>
			{
				if (onNudgeHandler != null)
				{
					MatchVO match = matchService.GetMatchById(matchId, false);
					match.nudge_timer = Int64.MaxValue;
					onNudgeHandler(match, true);
				}
			};

			networkService.ExecuteRequest(request);
		}

		private void UpdateItems(List<ItemVO> items)
		{
			//Exit if there is nothing to update.
			if (items == null || items.Count == 0)
			{
				return;
			}

			// These tables are rebuilt per batch, while the updated, completed and created match
			// tables carry over from earlier polls.
			updatedMatchesSet = new Dictionary<string, Dictionary<string, string>>();
			updatedQuestNotification = new Dictionary<string, string>();
			updatedNewsNotification = new Dictionary<string, string>();
			updatedLeaderboardNotification = new Dictionary<string, string>();
			updatedLeaderboardRefreshNotification = new Dictionary<string, string>();

			List<ItemVO> levelUpItems = new List<ItemVO>();

			// Sorts the caller's list in place. For repeated items, such as two cred updates, the
			// newest is applied last and wins.
			List<ItemVO> sortItems = SortAscendingByDate(items);
			foreach (ItemVO item in sortItems)
			{
				// Each item takes only the first branch whose tag it carries, so the order of the
				// checks sets priority.
				if (item.tag_ids.Contains(ItemType.SYSTEM_MESSAGE.id))
				{
					string msg = item.data;
					string url = item.template_id;
					NativePopupType thisType = NativePopupType.SYSTEM_MESSAGE;
					// The template id is the link opened from the popup's button; an empty one
					// opens nothing.
					NativeUtil.CreateNativeMessage(thisType.title, msg, thisType.ok, delegate() {
						if (!string.IsNullOrEmpty(url))
						{
							Application.OpenURL(url);
						}
					});
				}
				else if (item.tag_ids.Contains(ItemType.CLIENT_RESTART.id)) 
				{
					if (!isRestartDialogVisible) //client restart signal should only trigger restart dialog once.  After that only server can handle  it.  
					{
						isRestartDialogVisible = true;
						quitAppSignal.Dispatch(item.data, false);
					}
				}
				else if (item.tag_ids.Contains(ItemType.SETUP_SERVER_URLS.id))
				{
					NetworkUtil.SetupServerURLs();
				}
				else if (item.tag_ids.Contains(ItemType.MATCH_UPDATED.id))
				{
					//Always use the latest notification sequence to ensure we do not miss updates
					if (!updatedMatchesNotification.ContainsKey(item.item_id))
					{
						updatedMatchesNotification.Add(item.item_id, new MatchNotification()
						{
							match_id = item.data,
							update_sequence = item.quantity,
						});
						// Keyed by match id, so when several items for one match arrive in a
						// batch, only the last one's metadata is kept.
						updatedMatchesSet[item.data] = item.metadata;
					}
					else
					{
						//Replace if we hit this condition so that we always use the latest update
						//We should never land in a condition here, but this is just to be safe and handle
						//multiple updates of notifications.
						long itemSequence = item.quantity;
						long itemSequenceInTable = updatedMatchesNotification[item.item_id].update_sequence;
						// Example: with a stored sequence of 5, an incoming 4 or 5 is ignored with
						// a warning, while 6 replaces the entry.
						if(itemSequence < itemSequenceInTable)
						{
							//This really shouldn't be the case since the server has a check for this, however, just for safety
							//I will log this condition.
							Logger.Warn(string.Format("Match notification update sequence for match {0} is older than existing {1} < {2}. Ignoring.", item.data, itemSequence, itemSequenceInTable));
						}
						else if(itemSequence == itemSequenceInTable)
						{
							Logger.Warn(string.Format("Match notification update sequence for match {0} is EQUAL{1} == {2}. Ignoring.", item.data, itemSequence, itemSequenceInTable));
						}
						else
						{
							//Update item, the only updates we should be expecting.
							updatedMatchesNotification[item.item_id] = new MatchNotification()
							{
								match_id = item.data,
								update_sequence = item.quantity,
							};
							//Intentionally not updating the set to give it a wild scenario chance of the completed being called.
						}
					}
				}
				else if (item.tag_ids.Contains(ItemType.MATCH_COMPLETED.id))
				{
					// Completed entries are not cleared after dispatch, so a repeated id is
					// ignored until RemoveNotificationsForMatch drops it.
					if (!completedMatchesNotification.ContainsKey(item.item_id))
					{
						completedMatchesNotification.Add(item.item_id, item.data);
						updatedMatchesSet[item.data] = item.metadata;
					}
				}
				else if (item.tag_ids.Contains(ItemType.MATCH_CREATED_INVITE.id) || item.tag_ids.Contains(ItemType.MATCH_CREATED.id) || item.tag_ids.Contains(ItemType.MATCH_DIRECT_CHALLENGE_INVITE.id))
				{
					// Invites and direct challenges share this table with created matches. A
					// direct challenge is sent to the lobby below even when its id was already
					// tracked.
					if (!createdMatchesNotification.ContainsKey(item.item_id))
					{
						createdMatchesNotification.Add(item.item_id, item.data);
						updatedMatchesSet[item.data] = item.metadata;
					}
					//Handle direct challenge notification
					if (item.tag_ids.Contains(ItemType.MATCH_DIRECT_CHALLENGE_INVITE.id))
					{
						//Dispatch to send this to the lobby
						notificationServiceSignal.Dispatch(NotificationType.INVITE, new List<string>() { item.data});
					}
				}
				else if (item.tag_ids.Contains(ItemType.MATCHMAKER_INVITE.id))
				{
					// Matchmaker, cred, tier, inventory and XP items are acted on immediately and
					// deleted on the server in the same pass rather than collected.
					RemoveNotification(item.item_id);
					showMatchmakerNotificationSignal.Dispatch(item.data, item.quantity);
				}
				else if (item.tag_ids.Contains(ItemType.MATCHMAKER_CANCEL.id))
				{
					RemoveNotification(item.item_id);
					cancelMatchmakingSignal.Dispatch(EnumCancelMatchmakingRequester.Server);
				}
				else if (item.tag_ids.Contains(ItemType.PVP_CRED_UPDATED.id))
				{
					// The data must hold an integer string, or Int64.Parse throws.
					userModel.cred = Int64.Parse(item.data);
					RemoveNotification(item.item_id);
					credChangeNotificationSignal.Dispatch();
				}
				else if (item.tag_ids.Contains(ItemType.PVP_TIER_UPDATED.id))
				{
					userModel.pvpTier = Int64.Parse(item.data);
					RemoveNotification(item.item_id);
					credChangeNotificationSignal.Dispatch();
				}
				else if (item.tag_ids.Contains(ItemType.INVENTORY_UPDATED.id))
				{
					RemoveNotification(item.item_id);
					HandleInventoryUpdate(item);
				}
				else if (item.tag_ids.Contains(ItemType.XP_CHANGED.id))
				{
					// XP changes only delete the notification; level changes arrive as their own
					// items.
					RemoveNotification(item.item_id);
				}
				else if (item.tag_ids.Contains(ItemType.QUEST_UPDATED.id) || item.tag_ids.Contains(ItemType.QUEST_CREATED.id))
				{
					// Keyed by notification id, so several items for the same quest all appear in
					// the dispatched value list.
					updatedQuestNotification.Add(item.item_id, item.data);
				}
				else if (item.tag_ids.Contains(ItemType.NEWS_UPDATED.id))
				{
					updatedNewsNotification.Add(item.item_id, item.data);
				}
				else if (item.tag_ids.Contains(ItemType.LEADERBOARD_REWARD.id))
				{
					updatedLeaderboardNotification.Add(item.item_id, item.data);
				}
				else if(item.tag_ids.Contains(ItemType.LEADERBOARD_NOTIFICATION_REFRESH.id))
				{
					updatedLeaderboardRefreshNotification.Add(item.item_id, item.data);
				}
				else if (item.tag_ids.Contains(ItemType.LEVEL_CHANGED.id))
				{
					// Level items are passed on whole, in date order, in one signal after the
					// loop.
					levelUpItems.Add(item);
				}
			}

			// Each group is dispatched first, and its notifications are then deleted on the
			// server.
			if (updatedMatchesSet.Count > 0)
			{
				matchNotificationServiceSignal.Dispatch(updatedMatchesSet);
				RemoveNotificationsForDeletedMatches();
			}

			if (updatedQuestNotification.Count > 0)
			{
				notificationServiceSignal.Dispatch(NotificationType.QUESTS, updatedQuestNotification.Values.ToList());
				RemoveNotificationsForQuests();
			}

			if (updatedNewsNotification.Count > 0)
			{
				notificationServiceSignal.Dispatch(NotificationType.NEWS, updatedNewsNotification.Values.ToList());
				RemoveNotificationsForNews();
			}

			if (updatedLeaderboardNotification.Count > 0)
			{
				notificationServiceSignal.Dispatch(NotificationType.LEADERBOARD_REWARD, updatedLeaderboardNotification.Values.ToList());
				RemoveNotificationsForLeaderboard();
			}

			if(updatedLeaderboardRefreshNotification.Count > 0)
			{
				notificationServiceSignal.Dispatch(NotificationType.LEADERBOARD_REFRESH, updatedLeaderboardRefreshNotification.Values.ToList());
				RemoveNotificationsForLeaderboardRefresh();
			}

			if (levelUpItems.Count > 0)
			{
				levelChangedNotificationSignal.Dispatch(levelUpItems);
			}
		}

		private void HandleFailed(ItemResponseVO responseVO)
		{
			// Connection errors are not logged. Other failures log return_info when it is set, and
			// the error otherwise.
			if (!responseVO.IsConnectionError())
			{
				string msg = responseVO.return_info != null ? responseVO.return_info : responseVO.error;
				Logger.Error(msg);
			}
		}

		List<ItemVO> SortAscendingByDate(List<ItemVO> list)
		{
			//sort item from oldest in the beginning of the array to the newest of the end.
			list.Sort(delegate(ItemVO a, ItemVO b)
			{
				return a.date_created.CompareTo(b.date_created);
			});
			return list;
		}

		public void RemoveNotificationsForMatch(MatchVO match)
		{
			//Start by clearing our match update tables and any remaining notifications for this match
			List<string> iterRemoveList = new List<string>();
			// Keys are gathered first and removed after each loop, because removing from a
			// dictionary while enumerating it throws.
			foreach (KeyValuePair<string, MatchNotification> pair in updatedMatchesNotification)
			{
				if (pair.Value.match_id == match.match_id)
				{
					RemoveNotification(pair.Key);
					iterRemoveList.Add(pair.Key);
				}
			}
			//Iterate over keys to remove from dictionary
			foreach (string removeKey in iterRemoveList)
			{
				updatedMatchesNotification.Remove(removeKey);
			}

			iterRemoveList = new List<string>();
			foreach (KeyValuePair<string, string> pair in completedMatchesNotification)
			{
				if (pair.Value == match.match_id)
				{
					RemoveNotification(pair.Key);
					iterRemoveList.Add(pair.Key);
				}
			}
			//Iterate over keys to remove from dictionary
			foreach (string removeKey in iterRemoveList)
			{
				completedMatchesNotification.Remove(removeKey);
			}

			iterRemoveList = new List<string>();
			foreach (KeyValuePair<string, string> pair in createdMatchesNotification)
			{
				if (pair.Value == match.match_id)
				{
					RemoveNotification(pair.Key);
					iterRemoveList.Add(pair.Key);
				}
			}
			//Iterate over keys to remove from dictionary
			foreach (string removeKey in iterRemoveList)
			{
				createdMatchesNotification.Remove(removeKey);
			}
		}

		void RemoveNotificationsForDeletedMatches()
		{
			//Destroy updated notifications for deleted match
			foreach (var pair in updatedMatchesNotification)
			{
				// Every tracked match update is deleted on the server, whatever its match.
				RemoveNotification(pair.Key);
			}
			updatedMatchesNotification = new Dictionary<string, MatchNotification>();

			//Destroy created notifications for deleted match
			foreach (var pair in createdMatchesNotification)
			{
				// A created-match notification is deleted on the server only when its match is no
				// longer known locally. The table is emptied either way, so a kept id can be added
				// again by a later poll.
				if (!matchService.MatchExists(pair.Value))
				{
					RemoveNotification(pair.Key);
				}
			}
			createdMatchesNotification = new Dictionary<string, string>();
		}

		private void RemoveNotification(string itemId)
		{
			Logger.Log("Executing Remove Item: " + itemId, LoggerLevel.NETWORK);
			DeleteItemRequestVO request = new DeleteItemRequestVO(itemId);
			request.onFailure = (responseVO) =>
			{
				HandleFailed(responseVO);
			};
			// Fire and forget: success is not observed, and failures only reach HandleFailed.
			networkService.ExecuteRequest(request);
		}

		void RemoveNotificationsForQuests()
		{
			foreach (var pair in updatedQuestNotification)
			{
				RemoveNotification(pair.Key);
			}
			// The table is recreated by the next non-empty UpdateItems call or by
			// StartNotificationLoop.
			updatedQuestNotification = null;
		}

		void RemoveNotificationsForNews()
		{
			foreach (var pair in updatedNewsNotification)
			{
				RemoveNotification(pair.Key);
			}
			updatedQuestNotification = null;
		}

		void RemoveNotificationsForLeaderboard()
		{
			foreach (var pair in updatedLeaderboardNotification)
			{
				RemoveNotification(pair.Key);
			}
			updatedLeaderboardNotification = null;
		}

		void RemoveNotificationsForLeaderboardRefresh()
		{
			foreach (var pair in updatedLeaderboardRefreshNotification)
			{
				RemoveNotification(pair.Key);
			}
			updatedLeaderboardRefreshNotification = null;
		}

		private void HandleInventoryUpdate(ItemVO item)
		{
			List<ItemVO> addedItems = ParseInventoryItems("inventory_items_added", item);
			List<ItemVO> updatedItems = ParseInventoryItems("inventory_items_updated", item);
			List<ItemVO> deletedItems = ParseInventoryItems("inventory_items_deleted", item);
			List<ItemVO> currencyItems = ParseInventoryItems("currency_balance", item);

			// A reward signal is sent only when items were added. The cache updates and the
			// balance signal run even when every list is empty.
			if (addedItems.Count > 0)
			{
				rewardReceiveSignal.Dispatch(new RewardData(addedItems, updatedItems, currencyItems));
			}
			inventoryService.AddItemsToCache(addedItems);
			inventoryService.AddItemsToCache(updatedItems);
			inventoryService.RemoveInventoryItemsById(deletedItems.Select(i => i.item_id).ToList());

			updateBalanceSignal.Dispatch(currencyItems, false);
		}

		private List<ItemVO> ParseInventoryItems(string key, ItemVO item)
		{
			// Each metadata value under these keys is a JSON array of items; a missing key yields
			// an empty list rather than null.
			if (item.metadata.ContainsKey(key))
			{
				return JsonConvert.DeserializeObject<List<ItemVO>>(item.metadata[key]);
			}

			return new List<ItemVO>();
		}

		//Allows forcing responsiveness to server data before the next scheduled request.
		public void ForceNotificationPull()
		{
			// A timer of -1 stays at or below zero after the next decrement, so the next pass
			// sends a generic poll even if a reply was still pending.
			waitingOnResponse = false;
			genericTimer = -1;
		}

		private class MatchNotification
		{
			/// <summary>
			/// The match id comes from the item's data and the update sequence from its quantity.
			/// </summary>
			public string match_id;
			public long update_sequence;
		}
	}
}
