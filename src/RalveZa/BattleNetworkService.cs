/*
 * Runs the client side of a polling exchange with a battle process during a synced match.
 * OnLoadCurrentMatch takes a host and port from match metadata or debug settings and calls Start,
 * which resets all state, starts UpdateLoop and queues a session-token message. On each pass of
 * the loop, UpdateSendReciveMessages sends one bundle, directly or through the proxy URL, that
 * holds a time request, an ack of the last in-order incoming number and all unacknowledged
 * outgoing messages. The request callbacks trim acknowledged outgoing messages and pass incoming
 * ones through a priority queue into messageToDispatch in number order. UpdateDispatchMessage then
 * hands them to battleNetworkMessageSignal one at a time, stopping at the first one no listener
 * confirms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Logger = RalveZa.Logger;

namespace RalveZa
{
	public class BattleNetworkService : IBattleNetworkService
	{
		private static string DEFAULT_DEBUG_BATTLE_PORT = "5000";

		/// <summary>
		/// Port of the direct battle process; proxy requests carry it so the proxy knows where to
		/// forward.
		/// </summary>
		private int battleProcessPort;
		private string playerKey;
		private string proxyURL;
		private bool useProxy;
		private int serverIndex;
		/// <summary>
		/// Outgoing messages stay here and are re-sent in every bundle until an ack with a number
		/// at or above theirs removes them.
		/// </summary>
		private List<BattleNetworkMessage> messagesToSend = new List<BattleNetworkMessage>();
		/// <summary>
		/// Incoming messages ordered by messageNr, held until every lower number has been moved on.
		/// </summary>
		private PriorityQueue<BattleNetworkMessage> receivedMessages = new PriorityQueue<BattleNetworkMessage>();
		/// <summary>
		/// In-order messages waiting for a listener to confirm them; the front one blocks the rest.
		/// </summary>
		private List<BattleNetworkMessage> messageToDispatch = new List<BattleNetworkMessage>();
		/// <summary>
		/// Requests still waiting for a callback. Clear replaces the set, so callbacks for requests
		/// sent before a restart find nothing to remove and are ignored.
		/// </summary>
		private HashSet<object> pendingRequests = new HashSet<object>();
		/// <summary>
		/// Number of the last incoming message moved to dispatch, sent back as the ack; -1 until
		/// the first incoming message fixes the starting point.
		/// </summary>
		private int incommingAck = -1;
		/// <summary>
		/// Next number for outgoing messages. It stays -1 until the first NetworkAck arrives, and
		/// while it is -1 no queued messages are sent at all.
		/// </summary>
		private int sentMessageNr = -1;
		private float sendTime = 0f;
		/// <summary>
		/// Seconds left until the next poll, counted down with unscaled time so time scale changes
		/// do not slow polling.
		/// </summary>
		private float sendTimer = 0f;
		/// <summary>
		/// Proxy sends since the last extra direct attempt.
		/// </summary>
		private int switchCounter;
		/// <summary>
		/// Keeps the "not processed" log to one line per blocked message.
		/// </summary>
		private bool firstTimeMessageNotProcessed = true;

		/// <summary>
		/// Poll requests in flight, capped by battleNetworkMaxConnections.
		/// </summary>
		public int connectionCount;

		private DateTime lostConnectionTimeStamp;

		public static bool debugHoldSend;
		public static bool debugHoldreceived;
		public static bool debugUseProxy;
		public static bool debugInfoUsingProxy;

		[Inject]
		public INetworkService networkService { get; set; }

		[Inject]
		public IOperationExecutor operationExecutor { get; set; }

		[Inject]
		public IUserModel userModel { get; set; }

		[Inject]
		public LoadCurrentMatchSignal loadCurrentMatchSignal { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public BattleNetworkMessageSignal battleNetworkMessageSignal { get; set; }

		[Inject]
		public IServerTimeService serverTimeService { get; set; }

		#region Time

		/// <summary>
		/// Alternates which end of the full, sorted sample list is trimmed, so outliers are removed
		/// from both sides in turn.
		/// </summary>
		private bool removeTimeStampFront;
		/// <summary>
		/// Sorted clock offset samples in milliseconds, at most eleven.
		/// </summary>
		private List<long> timeOffsets = new List<long>();
		/// <summary>
		/// Milliseconds added to local epoch time to get the battle process clock.
		/// </summary>
		private long timeOffset;

		private class TimeStampData
		{
			public long sendTime;
			public long recivedTime;
			public long serverTime;

			public TimeStampData(long sendTime, long recivedTime, long serverTime)
			{
				this.sendTime = sendTime;
				this.recivedTime = recivedTime;
				this.serverTime = serverTime;
			}
		}

		public bool hasTime { get; private set; }

		/// <summary>
		/// Falls back to the server time service until eleven samples have been gathered or when
		/// battleNetworkUseTime is off.
		/// </summary>
		public long GetTimeSinceEpoch()
		{
			if (!hasTime || !GameProperties.battleNetworkUseTime)
			{
				return serverTimeService.GetServerTimeSinceEpoch();
			}

			return DateTimeUtil.GetMillisecondsSinceEpoch() + timeOffset;
		}

		/// <summary>
		/// Prints the estimated time followed by all current offset samples in sorted order.
		/// </summary>
		public string DebugOutputTime()
		{
			string output = String.Empty;
			foreach (long t in timeOffsets)
			{
				output += t + ", ";
			}
			return DateTimeUtil.FromMillisecondsSinceEpoch(GetTimeSinceEpoch()) + "  (" + output + ")";
		}

		#endregion

		public bool isRunning { get; private set; }

		/// <summary>
		/// True once consecutive failed polls exceed battleNetworkShowDisconnected; any successful
		/// poll resets errorCount to 0.
		/// </summary>
		public bool noConnection { get { return errorCount > GameProperties.battleNetworkShowDisconnected; } }
		/// <summary>
		/// Seconds since noConnection last was false, updated on each dispatch pass.
		/// </summary>
		public double secLostConnection { get; private set; }

		/// <summary>
		/// While set, SendMessage drops everything except DebugMessage.
		/// </summary>
		public bool stopSending { get; set; }

		public int errorCount { get; private set; }

		public string battleProcessURL { get; private set; }

		[PostConstruct]
		public void Init()
		{
			isRunning = false;
			loadCurrentMatchSignal.AddListener(OnLoadCurrentMatch);
		}

		public static string GetLocalIP()
		{
			return null;
		}

		/// <summary>
		/// Only adds entries when battleProcessDebug is set; host falls back to GetLocalIP for an
		/// empty or "localhost" value, port to the default.
		/// </summary>
		public void SetupDebugMetadata(Dictionary<string, string> metadata)
		{
			if (GameProperties.battleProcessDebug)
			{
				string h = GameProperties.battleProcessHost;
				metadata["debug_battle"] = "debug_battle";
				metadata["debug_battle_host"] = (string.IsNullOrEmpty(h) || h == "localhost" ? GetLocalIP() : h);
				metadata["debug_battle_port"] = string.IsNullOrEmpty(GameProperties.battleProcessPort) ? DEFAULT_DEBUG_BATTLE_PORT : GameProperties.battleProcessPort;
			}
		}

		/// <summary>
		/// Only acts for PVP sync matches or when a start is forced. The debug branch connects to
		/// the host in debug metadata and asks that process to set itself up for the match;
		/// otherwise the battle_process_host and battle_process_port entries are used.
		/// </summary>
		public void OnLoadCurrentMatch(MatchVO matchVo)
		{
			if (!currentMatchService.IsPVPSyncMatch() && !GameProperties.battleprocessForceStart)
			{
				return;
			}

			// && binds tighter than ||, so this is (metadata has "debug_battle") or
			// battleProcessDebug.
			if (matchVo.metadata != null &&  matchVo.metadata.ContainsKey("debug_battle") || GameProperties.battleProcessDebug)
			{
				// A forced start overwrites the debug entries from local settings, so they take
				// precedence over whatever the match carried.
				if (GameProperties.battleprocessForceStart)
				{
					matchVo.metadata["debug_battle_host"] = GameProperties.battleProcessHost;
					matchVo.metadata["debug_battle_port"] = String.IsNullOrEmpty(GameProperties.battleProcessPort)
						? DEFAULT_DEBUG_BATTLE_PORT
						: GameProperties.battleProcessPort;
					matchVo.metadata["debug_battle_stp_host"] =
						GameProperties.serverHost.Replace(":", String.Empty);
					matchVo.metadata["debug_battle_stp_port"] = "8080";
				}

				if (matchVo.metadata.ContainsKey("debug_battle_host"))
				{
					string host;
					matchVo.metadata.TryGetValue("debug_battle_host", out host);
					string port;
					matchVo.metadata.TryGetValue("debug_battle_port", out port);
					string stp_host;
					string stp_port;

					if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
					{
						Logger.Error("Missing Host or Port!!! cant connect to local debug battle!");
						return;
					}

					// The connection starts before the optional STP values are checked; missing
					// ones are only logged and the setup request still goes out with them.
					Start("http://", host, int.Parse(port), string.Empty);
					// Optional parameter 
					matchVo.metadata.TryGetValue("debug_battle_stp_host", out stp_host);
					matchVo.metadata.TryGetValue("debug_battle_stp_port", out stp_port);
					if (string.IsNullOrEmpty(stp_host) || string.IsNullOrEmpty(stp_port))
					{
						Logger.Error("Missing STP_Host or STP_Port!!! cant tell local battle where to connect to get matchVO!");
					}

					DebugBattleSetupRequestVO request = new DebugBattleSetupRequestVO();
					// Goes to battleProcessURL, which Start has just set from this host and port.
					request.serverUrlOverride = battleProcessURL;
					request.priority = NetworkRequestPriority.SYNC_MATCH;
					request.importensFlag = NetworkImportanceFlag.DebugSyncMatch;
					request.onSuccess = null;
					request.onFailure = null;
					request.match_id = matchVo.match_id;
					request.stp_host = stp_host;
					request.stp_port = stp_port;
					networkService.ExecuteRequest<DebugBattleSetupResponseVO>(request);
				}
			}
			else
			{
				string host;
				matchVo.metadata.TryGetValue("battle_process_host", out host);
				string port;
				matchVo.metadata.TryGetValue("battle_process_port", out port);

				if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
				{
					Logger.Error("Missing Host or Port!!! cant connect to battle process!");
					return;
				}

                // Raises the per-server connection limit to at least battleNetworkMaxConnections
                // and never lowers it: a limit of 4 with a setting of 6 becomes 6, a limit of 8
                // stays 8.
                BestHTTP.HTTPManager.MaxConnectionPerServer = (byte)(BestHTTP.HTTPManager.MaxConnectionPerServer > GameProperties.battleNetworkMaxConnections ? BestHTTP.HTTPManager.MaxConnectionPerServer : GameProperties.battleNetworkMaxConnections);

                Start("http://", host, int.Parse(port), String.Empty);
            }
		}

		/// <summary>
		/// Builds new collections rather than emptying them and resets counters and the time
		/// estimate; useProxy, timeOffset, battleProcessURL and playerKey keep their values.
		/// </summary>
		private void Clear()
		{
			messagesToSend = new List<BattleNetworkMessage>();
			receivedMessages = new PriorityQueue<BattleNetworkMessage>();
			messageToDispatch = new List<BattleNetworkMessage>();
			pendingRequests = new HashSet<object>();
			incommingAck = -1;
			sendTimer = 0;
			sentMessageNr = -1;
			stopSending = false;

			errorCount = 0;
			connectionCount = 0;
			switchCounter = 0;

			secLostConnection = 0;

			timeOffsets = new List<long>();
			hasTime = false;
		}

		/// <summary>
		/// An empty host reuses the previous URLs; with none set yet it logs and returns. With port
		/// 7000 and no proxy settings, battleProcessURL becomes protocol + host + ":7000/" and
		/// proxyURL protocol + host + ":80/".
		/// </summary>
		public void Start(string protocol, string host, int port, string key)
		{
			if (!string.IsNullOrEmpty(host))
			{
				battleProcessURL = protocol + host + ":" + port + "/";
				battleProcessPort = port;
				string cHost = string.IsNullOrEmpty(GameProperties.battleNetworkProxyHost)
					? host
					: GameProperties.battleNetworkProxyHost;
				int cPort = GameProperties.battleNetworkProxyPort == 0 ? 80 : GameProperties.battleNetworkProxyPort;
				proxyURL = protocol + cHost + ":" + cPort + "/";
			}

			if (String.IsNullOrEmpty(battleProcessURL))
			{
				Logger.Error("Unknown how to connect to blackbox!");
				return;
			}

			Logger.Log("Start BattleNetwork to: " + battleProcessURL, GameLoggerLevel.BATTLE_NETWORK_CALL);
			Logger.Log("MatchId: " + currentMatchService.currentMatch.id);
			Logger.Log("BundleBranch: " + GitBranch.name);
			Logger.Log("DataBranch: " + GameProperties.dataBranch);

			// An empty key falls back to the user id.
			playerKey = string.IsNullOrEmpty(key) ? userModel.id : key;
			// isRunning must be true before the SendMessage below, which rejects messages
			// otherwise, and before UpdateLoop's first check, which would end the loop.
			isRunning = true;
			Clear();

			lostConnectionTimeStamp = DateTime.Now;

			operationExecutor.Execute(UpdateLoop());

			// The token goes out with the first bundle after the first ack, since sentMessageNr is
			// still -1 here.
			SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerSessionToken, PlayerPrefs.GetString(PlayerPrefsString.TURBO_SESSION_TOKEN.key), -1));
		}

		/// <summary>
		/// UpdateLoop ends at its next check; Clear drops pending requests, so their callbacks are
		/// ignored.
		/// </summary>
		public void Stop()
		{
			isRunning = false;
			Clear();
			Logger.Log("Stop BattleNetwork", GameLoggerLevel.BATTLE_NETWORK_CALL);
		}

		/// <summary>
		/// An exception is only logged and the loop goes on with the next pass.
		/// </summary>
		private IEnumerator UpdateLoop()
		{
			while (true)
			{
				if (!isRunning)
				{
					yield break;
				}
				try
				{
					UpdateSendReciveMessages();
					UpdateDispatchMessage();
				}
				catch (Exception e)
				{
					Logger.Error(e.Message);
					Logger.Error(e.StackTrace);
				}
				yield return null;
			}
		}

		public void SendMessage(BattleNetworkMessage message)
		{
			if (stopSending && message.messageType != BattleNetworkMessageType.DebugMessage)
			{
				Logger.Error("BattleNetworkService is not sending.. we are probably in a resync state");
				return;
			}
			if (!isRunning)
			{
				Logger.Error("BattleNetworkService is not running!!!");
				return;
			}
			// Resets the number so the next poll gives it a fresh one in queue order.
			message.messageNr = -1;
			messagesToSend.Add(message);
		}

		/// <summary>
		/// Drops every queued message except DebugMessage ones, which keep any number they already
		/// have.
		/// </summary>
		public void ClearMessagesToSend()
		{
			List<BattleNetworkMessage> newList = new List<BattleNetworkMessage>();
			foreach (BattleNetworkMessage msg in messagesToSend)
			{
				if (msg.messageType == BattleNetworkMessageType.DebugMessage)
				{
					newList.Add(msg);
				}
			}

			messagesToSend = newList;
		}

		private void UpdateDispatchMessage()
		{
			try
			{
				if (debugHoldreceived)
				{
					return;
				}

				// Resets the error count while the device is offline, so the battle process is not
				// reported down for an outage on this side.
				if (networkService.connectionController.IsOffline())
				{
					errorCount = 0;
				}

				if (noConnection)
				{
					secLostConnection = DateTime.Now.Subtract(lostConnectionTimeStamp).TotalSeconds;
				}
				else
				{
					lostConnectionTimeStamp = DateTime.Now;
					secLostConnection = 0;
				}

				while (messageToDispatch.Count > 0)
				{
					BattleNetworkMessage msg = messageToDispatch[0];
					messageToDispatch.RemoveAt(0);
					bool processed = false;
					// Counts as processed only if a listener calls the callback during Dispatch
					// itself, because processed is read right after it returns.
					battleNetworkMessageSignal.Dispatch(msg, () =>
					{
						processed = true;
					});
					if (processed)
					{
						Logger.Log("Message processed: " + msg, GameLoggerLevel.BATTLE_NETWORK_CALL);
						firstTimeMessageNotProcessed = true;
					}
					else
					{
						// Puts the message back at the front and stops, so order is kept and it is
						// retried on the next pass.
						messageToDispatch.Insert(0, msg);
						if (firstTimeMessageNotProcessed)
						{
							Logger.Log("MESSAGE NOT PROCESSED: " + msg, GameLoggerLevel.BATTLE_NETWORK_CALL);
							firstTimeMessageNotProcessed = false;
						}
						break;
					}
				}
			}
			catch (Exception e)
			{
				// Drops the front message so a message that throws is not retried on every pass.
				if (messageToDispatch.Count > 0)
				{
					messageToDispatch.RemoveAt(0);
				}
				Logger.Error(e.Message);
				Logger.Error(e.StackTrace);
			}
		}

		/// <summary>
		/// Runs once the timer expires and fewer than battleNetworkMaxConnections polls are in
		/// flight; at the cap the timer stays expired and the next pass tries again.
		/// </summary>
		private void UpdateSendReciveMessages()
		{
			sendTimer -= Time.unscaledDeltaTime;
			if (sendTimer > 0)
			{
				return;
			}

			if (connectionCount >= GameProperties.battleNetworkMaxConnections)
			{
				return;
			}

			connectionCount++;
			// The proxy send interval is used only when it is above 0.5 seconds.
			sendTimer = useProxy && GameProperties.battleNetworkProxySendTime > 0.5f ? GameProperties.battleNetworkProxySendTime : GameProperties.battleNetworkSendTime;

			List<BattleNetworkMessage> commandsToSend = new List<BattleNetworkMessage>();

			// Time requests go out until hasTime is set, or on every poll when
			// battleNetworkContinuesTime is on.
			if (!hasTime || GameProperties.battleNetworkContinuesTime)
			{
				if (GameProperties.battleNetworkUseTime)
				{
					commandsToSend.Add(new BattleNetworkMessage(BattleNetworkMessageType.ReqTime, null, -1));
				}
			}

			// Add info of incomming messsages (acks)
			commandsToSend.Add(new BattleNetworkMessage(BattleNetworkMessageType.NetworkAck, null, incommingAck));

			// Add messages if they exist
			if (!debugHoldSend && sentMessageNr != -1)
			{
				// Numbers new messages in list order and re-sends numbered ones unchanged: with
				// sentMessageNr 5 and numbers [3, 4, -1, -1] they become [3, 4, 5, 6] and
				// sentMessageNr becomes 7.
				foreach (BattleNetworkMessage msg in messagesToSend)
				{
					if (msg.messageNr == -1)
					{
						msg.messageNr = sentMessageNr;
						sentMessageNr++;
					}
				}

				commandsToSend.AddRange(messagesToSend);
			}

			BattleNetworkMessageBundleModel messageBundle = new BattleNetworkMessageBundleModel(commandsToSend);

			// A switch threshold of 0 turns automatic proxy switching off.
			bool switchNow = GameProperties.battleNetworkSwitchToProxy != 0 && errorCount > GameProperties.battleNetworkSwitchToProxy;
			if (!useProxy)
			{
				if (switchNow || debugUseProxy)
				{
					Logger.Log("Switching to proxy!", GameLoggerLevel.BATTLE_NETWORK_CALL);
					useProxy = true;
				}
			}

			// Sends over the current route; the branch below adds a direct copy of the same bundle
			// when switching or after battleNetworkRetrySwithAfter proxy polls, and a successful
			// direct copy moves traffic back off the proxy.
			SendToBattleProcess(messageBundle, useProxy);
			if (switchNow || (useProxy && GameProperties.battleNetworkRetrySwithAfter != 0 && switchCounter >= GameProperties.battleNetworkRetrySwithAfter))
			{
				SendToBattleProcess(messageBundle, false);
				switchCounter = 0;
			}
			else if (useProxy)
			{
				switchCounter++;
			}

			// Logs only bundles with more than one message, so a bare ack is not logged.
			if (messageBundle.messages.Count > 1)
			{
				string msgOut = "SendMatchMessages: ";
				foreach (BattleNetworkMessage msg in messageBundle.messages)
				{
					msgOut += msg.ToString() + " : ";
				}
				Logger.Log(msgOut, GameLoggerLevel.BATTLE_NETWORK_CALL);
			}
		}

		private void SendToBattleProcess(BattleNetworkMessageBundleModel messageBundle, bool useProxy)
		{
			BattleMatchDataRequestVO request =
				useProxy ? new BattleMatchDataProxyRequestVO() : new BattleMatchDataRequestVO();
			request.serverUrlOverride = useProxy ? proxyURL : battleProcessURL;
			request.priority = NetworkRequestPriority.SYNC_MATCH;
			request.importensFlag = NetworkImportanceFlag.SyncMatch;
			request.onSuccessExt = OnSendMessagesSuccess;
			request.onFailureExt = OnSendMessagesFailed;
			request.data = messageBundle.ToVO();
			request.key = playerKey;
			// This send time is read back on success as the start of the round trip for clock
			// estimation.
			request.time_stamp = DateTimeUtil.GetMillisecondsSinceEpoch();

			debugInfoUsingProxy = useProxy;
			if (useProxy)
			{
				BattleMatchDataProxyRequestVO pRequest = (BattleMatchDataProxyRequestVO)request;
				pRequest.port = battleProcessPort;
				pRequest.server_index = serverIndex;
				pRequest.match_id = currentMatchService.currentMatch.id;
			}

			// Registered so the callbacks can tell current requests from stale or duplicate ones.
			pendingRequests.Add(request);
			if (GameProperties.battleNetworkUseUnityWebRequest)
			{
				networkService.SendInstantNetworkRequest<BattleMatchDataResponseVO>(request);
			}
			else
			{
				networkService.ExecuteRequest<BattleMatchDataResponseVO>(request);
			}
		}

		/// <summary>
		/// Removes acknowledged messages from the front, stopping at the first unnumbered or
		/// higher-numbered one: an ack of 6 turns [5, 6, 7, -1] into [7, -1].
		/// </summary>
		private void RemoveMessageToSendUpTo(int messageNr)
		{
			while (messagesToSend.Count != 0)
			{
				if (messagesToSend[0].messageNr == -1)
				{
					break;
				}

				if (messagesToSend[0].messageNr > messageNr)
				{
					break;
				}

				messagesToSend.RemoveAt(0);
			}
		}

		/// <summary>
		/// Assumes equal delay both ways: sent at 1000, answered at 1100 with server time 5000
		/// gives latency 50 and an offset of 5000 - 1050 = 3950.
		/// </summary>
		private void HandleIncommingTime(long sentTime, BattleNetworkMessage message)
		{
			if (!hasTime || GameProperties.battleNetworkContinuesTime)
			{
				long t1 = DateTimeUtil.GetMillisecondsSinceEpoch();
				long tS = long.Parse(message.data);
				long latency = (t1 - sentTime) / 2; // estimated latency is same over and return
				long diff = (tS - (sentTime + latency)); //diff is the different from my recived time, compared to battleprocess recived time

				// With eleven samples, one is removed before adding, alternately the smallest and
				// the largest.
				if (timeOffsets.Count == 11)
				{
					if (removeTimeStampFront)
					{
						timeOffsets.RemoveAt(0);
						removeTimeStampFront = false;
					}
					else
					{
						timeOffsets.RemoveAt(timeOffsets.Count - 1);
						removeTimeStampFront = true;
					}
				}

				timeOffsets.Add(diff);
				timeOffsets.Sort();

				if (timeOffsets.Count == 11)
				{
					hasTime = true;
					// Averages the median and its two neighbours, indices 4, 5 and 6 of the sorted
					// eleven, so outliers do not move the offset.
					long top = timeOffsets[(timeOffsets.Count - 1) / 2 - 1];
					long mid = timeOffsets[(timeOffsets.Count - 1) / 2];
					long low = timeOffsets[(timeOffsets.Count - 1) / 2 + 1];
					timeOffset = (top + mid + low) / 3;
				}
			}
		}

		/// <summary>
		/// Acks trim the outgoing queue; other messages go into the priority queue unless already
		/// seen, then every consecutive one after incommingAck moves to messageToDispatch.
		/// </summary>
		private void HandleIncommingMessages(long sentTime, List<BattleNetworkMessage> messages)
		{
			foreach (BattleNetworkMessage message in messages)
			{
				if (message.messageType == BattleNetworkMessageType.Time)
				{
					HandleIncommingTime(sentTime, message);
				}

				if (message.messageType == BattleNetworkMessageType.NetworkAck)
				{
					if (sentMessageNr == -1)
					{
						// The first ack sets where outgoing numbering starts: a turnNr of 9 makes
						// the first message number 10.
						sentMessageNr = message.turnNr + 1;
					}
					else
					{
						RemoveMessageToSendUpTo(message.turnNr);
					}

					// Acks never reach the receive queue.
					continue;
				}

				// ResyncData message received, clear queue and check if we need to update ack
				if (message.messageType == BattleNetworkMessageType.ResyncData)
				{
					//Starting new message stream. Reset ack to the start of the stream
					if (incommingAck < message.messageNr)
					{
						// Moves the ack back only if it is behind the resync message, and drops
						// queued messages from the old stream.
						incommingAck = message.messageNr - 1;
					}
					receivedMessages.Clear();
				}

				// Ignore olf messages or messages already received
				if (message.messageNr <= incommingAck) // priority queu wont take duplicates
				{
					continue;
				}

				receivedMessages.Enqueue(message, message.messageNr);
			}

			while (receivedMessages.Count != 0)
			{
				// Peek returns the lowest messageNr, so messages leave in number order.
				BattleNetworkMessage next = receivedMessages.Peek();

				// We want to start on the first message sends
				if (incommingAck == -1)
				{
					// The first message received sets the start point, whatever its number.
					incommingAck = next.messageNr - 1;
				}
				// If message is not the next one (unordered package from network), do not process it
				else if (incommingAck + 1 != next.messageNr)
				{
					// A gap means a lower message has not arrived yet; waiting keeps dispatch in
					// order.
					break;
				}

				receivedMessages.Dequeue();
				messageToDispatch.Add(next);

				incommingAck++;
			}
		}

		/// <summary>
		/// Ignored after Stop or for requests no longer pending. Success resets errorCount and
		/// frees one connection slot.
		/// </summary>
		private void OnSendMessagesSuccess(BattleMatchDataResponseVO response, NetworkRequestVO<BattleMatchDataResponseVO> request)
		{
			if (!isRunning || !pendingRequests.Remove(request))
			{
				return;
			}

			errorCount = 0;
			connectionCount--;

			// The exact type check matches only direct requests, since proxy requests are a
			// subtype; a direct success ends proxy use unless the debug flag forces it.
			if (useProxy && request.GetType() == typeof(BattleMatchDataRequestVO) && !debugUseProxy)
			{
				Logger.Log("Switching to normal network", GameLoggerLevel.BATTLE_NETWORK_CALL);
				useProxy = false;
			}

			BattleNetworkMessageBundleVO bundleVO = response.data;
			if (bundleVO != null && bundleVO.messages.Count > 0)
			{
				BattleNetworkMessageBundleModel model = new BattleNetworkMessageBundleModel(bundleVO);

				HandleIncommingMessages(((BattleMatchDataRequestVO)request).time_stamp, model.messages);
			}
		}

		/// <summary>
		/// A failed direct attempt made while on the proxy only frees its slot and does not add to
		/// errorCount.
		/// </summary>
		private void OnSendMessagesFailed(BattleMatchDataResponseVO response, NetworkRequestVO<BattleMatchDataResponseVO> request)
		{
			if (!isRunning || !pendingRequests.Remove(request))
			{
				return;
			}

			connectionCount--;

			if (useProxy && request.GetType() == typeof(BattleMatchDataRequestVO))
			{
				return;
			}

			errorCount++;

			if (response == null)
			{
				Logger.Error("Failed send sync command! No repsonse!");
				return;
			}

			Logger.Error("Failed send sync command! " + (response.error != null ? response.error : response.return_info));
		}
	}
}
