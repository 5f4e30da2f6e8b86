/*
 * Tracks whether the client can reach its servers and turns that into a NetworkStatus shown to the
 * user. Other code reports started, successful and failed calls; the constructor starts two loops
 * on the executor. UpdateHeatbeatCheck pings once calls have stopped and enough errors have built
 * up, and reports the outcome like any other call. UpdateState derives a status once a second from
 * how long errors have lasted, the battle service's noConnection and the slow flag, then on a
 * change shows or hides the dialog and sends an analytics record. While errors last, it fetches a
 * server status message and cycles through GameProperties.serverUrls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Logger = RalveZa.Logger;

namespace RalveZa
{
	public class NetworkConnectionController
	{
		private IOperationExecutor executor;
		private IMessageService messageService;
		private IPauseDetectionService pauseDetectionService;
		private IBattleNetworkService battleNetworkService;

		/// <summary>
		/// Last applied status; UpdateState compares new results against it.
		/// </summary>
		private NetworkStatus currentStatus;

		/// <summary>
		/// Consecutive slow successful calls seen while not slow.
		/// </summary>
		private int showShowDurationCounter;
		/// <summary>
		/// Consecutive fast successful calls seen while slow.
		/// </summary>
		private int hideShowDurationCounter;
		private WWWWrapper wwwwrapper;

		public bool isConnectionSlow;

		/// <summary>
		/// Set when the status fetch completes, successful or not; cleared once the connection is
		/// back.
		/// </summary>
		private bool serverStatusCheckDone = false;
		private NewsItemVO serverStatusMessage;
		/// <summary>
		/// Set when the user dismisses the offline dialog while a native dialog is up; the dialog
		/// is shown again after the next URL list rebuild.
		/// </summary>
		private bool delayShowNativeDialog;

		/// <summary>
		/// Index into GameProperties.serverUrls of the URL in use.
		/// </summary>
		private int portAttempts;

		private DateTime lastStartedNetworkCall;

		private DateTime lastOkayNetworkCall;

		private int connectionErrorCount;

		private DateTime firstConnectionError;

		/// <summary>
		/// Heartbeat and UpdateState both call HandlePortSwitching; this makes it move on only once
		/// per new error count.
		/// </summary>
		private int lastConnectionErrorCount;

		public NetworkConnectionController(
			IOperationExecutor operationExecutor,
			IMessageService msgService,
			IPauseDetectionService pauseService,
			IBattleNetworkService battleNetworkService)
		{
			executor = operationExecutor;
			messageService = msgService;
			pauseDetectionService = pauseService;
			this.battleNetworkService = battleNetworkService;
			((PauseDetectionService)pauseDetectionService).pauseSignal.AddListener(OnPause);

			currentStatus = NetworkStatus.Online;

			// Starts the clocks at now with zero errors; a duration of 0 skips the slow check.
			// messageService must already be set.
			ReportOkayNetworkCall(0);

			executor.Execute(UpdateHeatbeatCheck());
			executor.Execute(UpdateState());
		}

		/// <summary>
		/// After a resume while online, the timers restart so paused time is not read as silence or
		/// slowness.
		/// </summary>
		public void OnPause(bool paused)
		{
			if (!paused && currentStatus == NetworkStatus.Online)
			{
				ResetOnNetworkCallData();
			}
		}

		private void ResetOnNetworkCallData()
		{
			connectionErrorCount = 0;
			lastOkayNetworkCall = DateTime.Now;
			lastStartedNetworkCall = DateTime.Now;
			isConnectionSlow = false;
			showShowDurationCounter = 0;
			hideShowDurationCounter = 0;
		}

		public bool IsOffline()
		{
			return currentStatus == NetworkStatus.Offline;
		}

		public double GetSecFromLastStartedNetworkCall()
		{
			return DateTime.Now.Subtract(lastStartedNetworkCall).TotalSeconds;
		}

		public double GetSecFromLastOkayNetworkCall()
		{
			return DateTime.Now.Subtract(lastOkayNetworkCall).TotalSeconds;
		}

		public double GetSecFromFirstConnectionError()
		{
			// 0 when there are no errors, whatever firstConnectionError holds.
			return connectionErrorCount == 0 ? 0 : DateTime.Now.Subtract(firstConnectionError).TotalSeconds;
		}

		public void ReportConnectionError()
		{
			// Only the first error of a run sets the start time.
			if (connectionErrorCount == 0)
			{
				firstConnectionError = DateTime.Now;
			}
			connectionErrorCount++;
		}

		public void ReportStartNetworkCall()
		{
			lastStartedNetworkCall = DateTime.Now;
		}

		/// <summary>
		/// Slow detection with hysteresis. With connectionShowSlowConnection 3 and a 2 second
		/// threshold, three successive calls of 2000 ms or more set the flag, and any faster call
		/// in between resets the count. While a native dialog is up, only the error count and
		/// timestamp are updated.
		/// </summary>
		public void ReportOkayNetworkCall(long duration)
		{
			connectionErrorCount = 0;
			lastOkayNetworkCall = DateTime.Now;

			if (messageService.isNativeDialog)
			{
				return;
			}

			if (duration != 0)
			{
				if (isConnectionSlow)
				{
					if (duration >= (GameProperties.connectionHideSlowConnectionThreshold * 1000))
					{
						hideShowDurationCounter = 0;
					}
					else
					{
						if (++hideShowDurationCounter >= GameProperties.connectionHideSlowConnection)
						{
							isConnectionSlow = false;
							hideShowDurationCounter = GameProperties.connectionHideSlowConnection;
							showShowDurationCounter = 0;
						}
					}
				}
				else
				{
					if (duration >= (GameProperties.connectionShowSlowConnectionThreshold * 1000))
					{
						if (++showShowDurationCounter >= GameProperties.connectionShowSlowConnection)
						{
							isConnectionSlow = true;
							showShowDurationCounter = GameProperties.connectionShowSlowConnection;
							hideShowDurationCounter = 0;
						}
					}
					else
					{
						showShowDurationCounter = 0;
					}
				}
			}
		}

		private IEnumerator UpdateHeatbeatCheck()
		{
			HeartBeatRequestVO reqVo = new HeartBeatRequestVO();
			reqVo.importensFlag = NetworkImportanceFlag.Ping;

			NetworkCall<PingResponseVO> pingCall = new NetworkCall<PingResponseVO>(reqVo);

			while (true)
			{
				// Sleeps until connectionHeartbeatFrequency seconds after the last started call,
				// but at least one second.
				float sleepTime = (float)(GameProperties.connectionHeartbeatFrequency - GetSecFromLastStartedNetworkCall());
				yield return new WaitForSeconds(sleepTime < 1 ? 1 : sleepTime);

				// Pings only when no call has started for the heartbeat period and at least
				// connectionHeartbeatErrorsToStart errors have been counted.
				if (GetSecFromLastStartedNetworkCall() < GameProperties.connectionHeartbeatFrequency ||
					connectionErrorCount < GameProperties.connectionHeartbeatErrorsToStart)
				{
					continue;
				}

				DateTime start = DateTime.Now;

				if (!string.IsNullOrEmpty(GameProperties.connectionPingServerUrl))
				{
					string pingURl = GameProperties.connectionPingServerUrl;
					reqVo.serverUrlOverride = pingURl.StartsWith("http") ? pingURl : "http://" + GameProperties.connectionPingServerUrl + "/";
				}

				yield return pingCall;

				TimeSpan callDuration = DateTime.Now - start;

				yield return null;
				if (pauseDetectionService.DidAppJustUnpause(5f))
				{
					// A call spanning a recent unpause is given a negative duration, which stays
					// under both slow thresholds, so it is not counted as slow.
					callDuration = TimeSpan.MinValue;
				}


				ResponseStatus status = pingCall.responseStatus;
				// Any result other than ConnectionError counts as a successful call, including
				// server-side errors.
				if (status != ResponseStatus.ConnectionError)
				{
					ReportOkayNetworkCall((long)callDuration.TotalMilliseconds);
				}
				else
				{
					ReportConnectionError();
					HandlePortSwitching();
				}

				pingCall.Reset();
			}
		}

		/// <summary>
		/// Rebuilds the URL list when it is empty, or when the server is down and the first entry
		/// is in use, then moves to the next URL cyclically. With three URLs, index 2 wraps to 0;
		/// right after a rebuild, index 1 is tried first.
		/// </summary>
		private void HandlePortSwitching()
		{
			if (lastConnectionErrorCount == connectionErrorCount)
			{
				return;
			}
			lastConnectionErrorCount = connectionErrorCount;
			if (GameProperties.serverUrls == null || GameProperties.serverUrls.Count == 0 ||
				(currentStatus == NetworkStatus.ServerDown && portAttempts == 0))
			{
				NetworkUtil.SetupServerURLs();
				if (GameProperties.serverUrls == null || GameProperties.serverUrls.Count == 0)
				{
					return;
				}

				portAttempts = 0;

				if (delayShowNativeDialog)
				{
					delayShowNativeDialog = false;
					ShowDialog(currentStatus);
				}
			}

			portAttempts = ++portAttempts >= GameProperties.serverUrls.Count ? 0 : portAttempts;

			GameProperties.serverUrl = GameProperties.serverUrls[portAttempts];
			Logger.Warn("Connection error, retrying on new url: " + GameProperties.serverUrl);
		}

		private IEnumerator UpdateState()
		{
			while (true)
			{
				yield return new WaitForSeconds(1f);

				NetworkStatus newStatus = currentStatus;
				// Checked in priority order: long-lasting errors, then the battle process, then
				// slowness, else online.
				if (connectionErrorCount != 0 && GetSecFromFirstConnectionError() > GameProperties.connectionOfflineThreshold)
				{
					newStatus = HandleNetworkProblem(newStatus);
					HandlePortSwitching();
				}
				else if (battleNetworkService.isRunning && battleNetworkService.noConnection)
				{
					newStatus = NetworkStatus.BattleProcessDown;
				}
				else if (isConnectionSlow)
				{
					newStatus = NetworkStatus.Slow;
					StopClearServerStatus();
				}
				else
				{
					newStatus = NetworkStatus.Online;
					StopClearServerStatus();
				}

				// None is never applied as a status.
				if (newStatus != NetworkStatus.None && currentStatus != newStatus)
				{
					Logger.Warn("current: " + currentStatus + " new: " + newStatus);
					currentStatus = newStatus;
					UpdateGUIWithNewState(newStatus);
					if (newStatus == NetworkStatus.Online)
					{
						// Rebuilds the URL list when the connection comes back.
						NetworkUtil.SetupServerURLs();
					}
				}
			}
		}

		/// <summary>
		/// The first time, this starts the status fetch and returns Detecting; once the fetch is
		/// done, a received message means ServerDown and none means Offline.
		/// </summary>
		private NetworkStatus HandleNetworkProblem(NetworkStatus status)
		{
			if (currentStatus == NetworkStatus.None || serverStatusCheckDone)
			{
				status = serverStatusMessage != null
					? NetworkStatus.ServerDown
					: NetworkStatus.Offline;
			}
			else
			{
				GetServerStatus();
				status = NetworkStatus.Detecting;
			}
			return status;
		}

		private void GetServerStatus()
		{
			if (wwwwrapper != null && serverStatusCheckDone)
			{
				return;
			}

			// Clears the old message first, so a failed fetch leads to Offline.
			serverStatusMessage = null;
			string serverStatusUrl = GameProperties.dataServerDownStatusInfoUrl;
			wwwwrapper = new WWWWrapper();

			executor.Execute(
				wwwwrapper.Run(
					serverStatusUrl,
					(WWW www) =>
					{
						serverStatusCheckDone = true;
						// The text is parsed only if the request succeeded and the wrapper was not
						// stopped meanwhile.
						if (www != null && www.error == null && wwwwrapper != null && !wwwwrapper.disposed)
						{
							serverStatusMessage = JsonConvert.DeserializeObject<NewsItemVO>(www.text);
							Logger.Warn("Connection error: received server status");
						}

						wwwwrapper = null;
					},
					3,
					3f
				)
			);

			Logger.Warn("Connection error: Getting server status.");
		}

		/// <summary>
		/// Resets the status check so the next outage starts a fresh fetch.
		/// </summary>
		private void StopClearServerStatus()
		{
			serverStatusMessage = null;
			serverStatusCheckDone = false;
			if (wwwwrapper != null)
			{
				wwwwrapper.Stop();
			}
		}

		private void ShowDialog(NetworkStatus status)
		{
			if (status == NetworkStatus.BattleProcessDown)
			{
				messageService.SetNetworkProgressUIState(NetworkProgressUIState.BattleProcessDown);
				messageService.ShowNetworkProgressUI(null);
			}
			else if (status == NetworkStatus.ServerDown)
			{
				messageService.SetNetworkProgressUIState(NetworkProgressUIState.ServerDown);
				if (serverStatusMessage != null)
				{
					// Expects content_body_ids to have at least two entries.
					messageService.SetNetworkProgressText(serverStatusMessage.content_title_id,
						serverStatusMessage.content_body_ids[0],
						serverStatusMessage.content_body_ids[1]);
				}

				messageService.ShowNetworkProgressUI(OnServerStatusCheck);
			}
			else if (status == NetworkStatus.Offline)
			{
				messageService.SetNetworkProgressUIState(NetworkProgressUIState.Disconnected);
				messageService.ShowNetworkProgressUI(OnBaseButtonClick);
			}
			else if (status == NetworkStatus.Slow)
			{
				messageService.SetNetworkProgressUIState(NetworkProgressUIState.TimedOut);
				messageService.ShowNetworkProgressUI(null);
			}
		}

		private void HideDialog()
		{
			messageService.HideNetworkProgressUI();
		}

		private void UpdateGUIWithNewState(NetworkStatus newStatus)
		{
			// BattleProcessDown, for example, becomes "network_status_battleprocessdown".
			string networkStatusEvent = "network_status_" + newStatus.ToString().ToLower();
			Dictionary<string, object> data = new Dictionary<string, object>();

			Logger.Warn("Network status changed: " + newStatus);

			if (newStatus == NetworkStatus.Online)
			{
				HideDialog();
			}
			else
			{
				ShowDialog(newStatus);
			}

			data["time_stamp"] = DateTime.Now;
			GenericDataAnalyticsRecord.CreateAndSend(
				networkStatusEvent,
				data,
				EAnalyticsRecordFilter.Turbo,
				false,
				AnalyticsMessageTypeFilter.Misc
			);
		}

		/// <summary>
		/// Marks the dialog to be shown again later if a native dialog is still up and the
		/// connection is not back.
		/// </summary>
		private void OnBaseButtonClick()
		{
			if (messageService.isNativeDialog && currentStatus != NetworkStatus.Online)
			{
				delayShowNativeDialog = true;
			}
		}

		private void OnServerStatusCheck()
		{
			if (serverStatusMessage != null)
			{
				string url = null;
				// A "url" metadata entry takes precedence over content_image_url_id.
				if (serverStatusMessage.metadata.TryGetValue("url", out url))
				{
					Application.OpenURL(url);
				}
				else if (serverStatusMessage.content_image_url_id != null)
				{
					Application.OpenURL(serverStatusMessage.content_image_url_id);
				}
			}

			OnBaseButtonClick();
		}
	}
}
