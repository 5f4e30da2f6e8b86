/*
 * Battle connection contract. Started with a protocol, host, port and key, it sends
 * BattleNetworkMessage values, tracks connection loss and errors, and keeps a server time as time
 * since epoch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
		public interface IBattleNetworkService
    {        
				bool hasTime {
						get;
				}

				long GetTimeSinceEpoch();
				string DebugOutputTime();

				string battleProcessURL {
						get;
				}

				bool isRunning {
						get;
				}

				bool noConnection {
						get;
				}

				double secLostConnection {
						get;
				}

				int errorCount {
						get;
				}

				void SetupDebugMetadata(Dictionary<string, string> metadata);

				void Start(string protocol = "http://", string host = "localhost", int port = 8080, string key = "");

				void Stop();

				bool stopSending {
						get;
						set;
				}

				void SendMessage(BattleNetworkMessage message);

				void ClearMessagesToSend();
    }
}
