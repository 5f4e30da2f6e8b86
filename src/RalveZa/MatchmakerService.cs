/*
 * Wraps the server matchmaker endpoint, which is reached by sending EnterMatchmakerRequestVO
 * messages whose metadata key selects the action: get queues, enter, cancel or cancel check.
 * EnterMatchmaking sends the enter request and then waits on matchOperationSignal, because a
 * successful match is reported when a PVP match is added, not through the request's own callback.
 * CancelMatchmaking stops the local wait. CancelMatchmakingRequest also asks the server to remove
 * the player and polls it until the server confirms. RetrieveMatchmakerQueues caches the queue
 * list and preloads each queue's texture. isInMatchMakingState and the two stored handlers are
 * shared by the enter, match-created and cancel paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Holds the parameters of one matchmaker request. The four-argument constructor leaves
	/// matchType at its PVE default.
	/// </summary>
	public class MatchmakerModel
	{
	     public string mapId = string.Empty;
	     public string matchQueue;
	     public string opponentId;
	     public Dictionary<string, string> metadata;
	     public MatchType matchType = MatchType.PVE;

		public MatchmakerModel()
		{
		}

		public MatchmakerModel(string mapId, string matchQueue, string opponentId, Dictionary<string, string> metadata)
		{
			this.mapId = mapId;
			this.matchQueue = matchQueue;
			this.opponentId = opponentId;
			this.metadata = metadata;
		}
	}

	public class MatchmakerService : IMatchmakerService
	{
		/// <summary>
		/// These metadata dictionaries are single static instances, and they are assigned by
		/// reference into every request of their kind.
		/// </summary>
		private static Dictionary<string, string> RETRIEVE_MATCHMAKER_QUEUES_META = new Dictionary<string, string>{{"get", string.Empty}};
		private static Dictionary<string, string> CANCEL_MATCHMAKER_META = new Dictionary<string, string>{{"cancel", string.Empty}};
		private static Dictionary<string, string> CANCEL_CHECK_MATCHMAKER_META = new Dictionary<string, string>{{"cancel_check", string.Empty}};
		private static Dictionary<string, string> ENTER_MATCHMAKER_META = new Dictionary<string, string>{{"enter", string.Empty}};

		public const float MATCHMAKER_CANCEL_CHECK_WAIT_TIME = 0.5f;
		public const string MATCHMAKER_CANCEL_INPROGRESS = "cancel_matchmaker_queue_inprogress";
		public const string MATCHMAKER_CANCEL_SUCCESS = "cancel_matchmaker_queue";
		public const string MATCHMAKER_CANCEL = "matchmaker_cancel";

		private MatchmakerFailureHandler onEnterMatchmakingFailure;
		private MatchmakerSuccessHandler onEnterMatchmakingSuccess;
		private EnterMatchmakerRequestVO enterMatchmakerRequest;
		private bool isInMatchMakingState;
		private List<MatchmakerVO> availableQueues;
		private string currentMatchMakerQueue;
		private System.DateTime enterTimeStamp;

		[Inject]
		public IUserModel userModel { get; set; }

		[Inject]
		public INetworkService networkService { get; set; }

		[Inject]
		public IMatchService matchService { get; set; }

		[Inject]
		public IMatchSettingsFactory matchSettingsFactory { get; set; }

		[Inject]
		public IMatchDataController matchDataController { get; set; }

        [Inject]
        public IResourceLoadingService<Texture> imageLoading { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

		[Inject]
		public LoadingScreenSetButtonVisibleSignal loadingScreenSetButtonVisible { get; set; }

		[Inject]
		public MatchOperationSignal matchOperationSignal { get; set; }

		[Inject]
		public LoadingScreenSetTextSignal loadingScreenSetText { get; set; }

		[Inject]
		public IBattleNetworkService battleNetworkService { get; set; }

		/// <summary>
		/// True from EnterMatchmaking until a PVP match arrives, the enter request fails, or
		/// matchmaking is cancelled.
		/// </summary>
		public bool IsInMatchMakingState()
		{
			return isInMatchMakingState;
		}

		public void EnterMatchmaking(MatchmakerModel mmModel, System.Action onMatchFound, 
			MatchmakerSuccessHandler onSuccess, MatchmakerFailureHandler onFailure)
		{
			// Both handlers are stored and called later without null checks, so null is rejected
			// here.
			if (onSuccess == null)
			{
				throw new System.ArgumentNullException("onSuccess");
			}

			if (onFailure == null)
			{
				throw new System.ArgumentNullException("onFailure");
			}

			onEnterMatchmakingSuccess = onSuccess;
			onEnterMatchmakingFailure = onFailure;

			// Removing before adding keeps OnMatchCreated registered exactly once when
			// EnterMatchmaking is called again.
			matchOperationSignal.RemoveListener(OnMatchCreated);
			matchOperationSignal.AddListener(OnMatchCreated);

			isInMatchMakingState = true;
			// Any metadata passed in the model is replaced by the enter marker.
			mmModel.metadata = ENTER_MATCHMAKER_META;
			enterMatchmakerRequest = new EnterMatchmakerRequestVO(mmModel);
			// The lambda captures this local rather than the field, so it tests the cancelled flag
			// of its own request even if a later call replaces enterMatchmakerRequest.
			EnterMatchmakerRequestVO request = enterMatchmakerRequest;
			enterTimeStamp = System.DateTime.Now;

			// The enter response itself is ignored. Success is reported only from OnMatchCreated.
			enterMatchmakerRequest.onSuccess = (MatchmakerResponseVO response) =>
			{
			};

			enterMatchmakerRequest.onFailure = (MatchmakerResponseVO response) =>
			{
				// After CancelMatchmaking has already reported MATCHMAKER_CANCEL, a late failure
				// of a cancelled request reports nothing.
				if (request.cancelled == true)
				{
					return;
				}

				isInMatchMakingState = false;
				// This uses the captured parameter. Clearing the field afterwards stops
				// CancelMatchmaking from reporting a second failure.
				onFailure(response.return_info);
				onEnterMatchmakingFailure = null;
			};

			loadingScreenSetButtonVisible.Dispatch(true, false);
			battleNetworkService.SetupDebugMetadata(enterMatchmakerRequest.metadata);
			networkService.ExecuteRequest(enterMatchmakerRequest);
		}

		void OnMatchCreated(OperationType operationType, MatchVO matchVo)
		{
			// Updates for other operations and for non-PVP matches are ignored, and the listener
			// stays registered so the wait continues.
			if (operationType == OperationType.ADD)
			{
				if (matchVo.match_type != MatchType.PVP.id)
				{
					return;
				}

				Logger.Log("Successfully enter match", GameLoggerLevel.MATCH_MAKER);
				isInMatchMakingState = false;
				loadingScreenSetButtonVisible.Dispatch(false, false);
				matchOperationSignal.RemoveListener(OnMatchCreated);
				// The failure handler is left stored. CancelMatchmaking cannot reach it now
				// because isInMatchMakingState is false.
				onEnterMatchmakingSuccess(matchVo);
			}
		}

		public void CancelMatchmaking()
		{
			// A no-op when not matchmaking, so it is safe to call twice or before any
			// EnterMatchmaking.
			if (isInMatchMakingState == false)
			{
				return;
			}

			// The caller learns of the cancel through its failure handler with MATCHMAKER_CANCEL.
			// Clearing the field makes this happen only once.
			if (onEnterMatchmakingFailure != null)
			{
				onEnterMatchmakingFailure(MATCHMAKER_CANCEL);
				onEnterMatchmakingFailure = null;
			}

			loadingScreenSetButtonVisible.Dispatch(false, true);
			enterMatchmakerRequest.Cancel();
			isInMatchMakingState = false;
			matchOperationSignal.RemoveListener(OnMatchCreated);
		}

		/// <summary>
		/// Call this method after CancelMatchmaking to make sure that we have removed 
		/// the player succesfully from the queue on the server side
		/// </summary>
		public void CancelMatchmakingRequest(MatchmakerSuccessHandler onSuccess, MatchmakerFailureHandler onFailure)
		{
			if (onSuccess == null)
			{
				throw new System.ArgumentNullException("onSuccess");
			}

			if (onFailure == null)
			{
				throw new System.ArgumentNullException("onFailure");
			}

			// Ends the local wait first, so no match-created callback fires while the server
			// cancel is pending.
			CancelMatchmaking();

			EnterMatchmakerRequestVO cancelMatchmaker = new EnterMatchmakerRequestVO(new MatchmakerModel
			{
				metadata = CANCEL_MATCHMAKER_META
			});

			cancelMatchmaker.onSuccess = (MatchmakerResponseVO response) =>
			{
				// A success code confirms at once. An in-progress code starts polling. Any other
				// code is only logged, and neither callback is invoked.
				if (response.return_code == MATCHMAKER_CANCEL_SUCCESS)
				{
					//cancel rewards are currently unused, but may be used in some future event.
					onSuccess(null);
					Logger.Log("Successfully ran a cancel check", GameLoggerLevel.MATCH_MAKER);
				}
				else if (response.return_code == MATCHMAKER_CANCEL_INPROGRESS)
				{
					CoroutineUtil.StartCoroutine(WaitForCancelSuccess(onSuccess, onFailure));
				}
				else
				{
					Logger.Error("Matchmaker cancel returned unexpected return code: " + response.return_code);
				}
			};

			cancelMatchmaker.onFailure = (MatchmakerResponseVO response) =>
			{
				Logger.Log("Failed to cancel out of matchmaker with return code: " + response.return_code, GameLoggerLevel.MATCH_MAKER);
				onFailure(response.return_info);
			};

			networkService.ExecuteRequest(cancelMatchmaker);
		}

		/// <summary>
		/// Waits MATCHMAKER_CANCEL_CHECK_WAIT_TIME seconds and then sends a cancel check. Each
		/// in-progress answer schedules another run, so checks repeat every 0.5 seconds until the
		/// server returns another code or the request fails. For example, two in-progress answers
		/// followed by a success call onSuccess after about 1.5 seconds plus network time.
		/// </summary>
		private IEnumerator WaitForCancelSuccess(MatchmakerSuccessHandler onSuccess, MatchmakerFailureHandler onFailure)
		{
			yield return new WaitForSeconds(MATCHMAKER_CANCEL_CHECK_WAIT_TIME);

			EnterMatchmakerRequestVO cancelCheckMatchmakerRequest = new EnterMatchmakerRequestVO(new MatchmakerModel
			{
				metadata = CANCEL_CHECK_MATCHMAKER_META
			});

			cancelCheckMatchmakerRequest.onSuccess = (MatchmakerResponseVO response) =>
			{
				if (response.return_code == MATCHMAKER_CANCEL_SUCCESS)
				{
					//cancel rewards are currently unused, but may be used in some future event.
					onSuccess(null);
					Logger.Log("Successfully cancelled out of matchmaker", GameLoggerLevel.MATCH_MAKER);
				}
				else if (response.return_code == MATCHMAKER_CANCEL_INPROGRESS)
				{
					CoroutineUtil.StartCoroutine(WaitForCancelSuccess(onSuccess, onFailure));
				}
				else
				{
					Logger.Error("Matchmaker cancel check returned unexpected return code: " + response.return_code);
				}
			};

			cancelCheckMatchmakerRequest.onFailure = (MatchmakerResponseVO response) =>
			{
				Logger.Log("Failed matchmaker cancel check with return code: " + response.return_code, GameLoggerLevel.MATCH_MAKER);
				onFailure(response.return_info);
			};

			networkService.ExecuteRequest(cancelCheckMatchmakerRequest);
		}
	

		public void RetrieveMatchmakerQueues()
		{
			EnterMatchmakerRequestVO retrieveQueuesRequest = new EnterMatchmakerRequestVO(new MatchmakerModel
			{
				metadata = RETRIEVE_MATCHMAKER_QUEUES_META
			});

			retrieveQueuesRequest.onSuccess = (MatchmakerResponseVO response) =>
			{
				// Replaces the cached list. The list is null until the first successful retrieval,
				// and GetMatchmakerQueues returns it as is.
				availableQueues = response.available_queues;
				RefreshMatchmakerAssets();
			};

			retrieveQueuesRequest.onFailure = (MatchmakerResponseVO response) =>
			{
				Logger.Warn("Failed to retrieving matchmaker queues with return code: " + response.return_code);
			};

			networkService.ExecuteRequest(retrieveQueuesRequest);
		}

		private void RefreshMatchmakerAssets()
		{
			foreach (var queue in availableQueues)
			{
				// A bundled texture named by layout_type takes precedence over asset_url. Queues
				// with neither field set load nothing.
				if (!string.IsNullOrEmpty(queue.layout_type))
                {
					bundledTexturesLibrary.LoadTexture(queue.layout_type, BundledTextureLibraryType.Generic, (Texture2D texture) =>
                    {
						Logger.Log("Successfully loaded matchmaker asset bundle: " + queue.layout_type, GameLoggerLevel.MATCH_MAKER);
                    });
                }
				else if (!string.IsNullOrEmpty(queue.asset_url))
				{
					imageLoading.Load(queue.asset_url);
				}
			}
		}

		public List<MatchmakerVO> GetMatchmakerQueues()
		{
			return availableQueues;
		}
	}
}
