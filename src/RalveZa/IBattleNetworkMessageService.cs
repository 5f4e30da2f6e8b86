/*
 * Battle message contract. It sends player commands, selections, surrender and the player loadout.
 * It raises signals for commands to execute and for visual sync messages, and it handles resync
 * requests and resync data.
 */
using UnityEngine;
using ZeroFormatter;
using strange.extensions.signal.impl;

namespace RalveZa
{
		public interface IBattleNetworkMessageService
    {
				void Cleanup();
			Signal<IPlayerCommand> executeCommandSignal
			{
				get ;
			}
			Signal<BattleNetworkMessage> visualSyncMessage
			{
				get ;
			}
			/// <summary>
			/// Reports whether a surrender has already been sent.
			/// </summary>
			bool haveSendSurrender 
			{
				get ;
			}
			GameOverStateData gameOverStateData
			{
				get ;
			}
			void SendPlayerCommand(IPlayerCommand command );
			void SendTileSelected(TileModel tileModel);
			void SendTileUnSelected();
			void SendUnitSelected(TileModel tileModel);
			void SendFactoryUnitSelected(UnitModel unitModel);
			void SendFactorySuperPowerSelected(string superPower);
			void SendUnitActionSelected(IMatchAction action);
			void SendUnitTileAction(TileModel tile);
			void SendSurrender();
			void SendPlayerLoadout(UnitDeckVO unitDeckVO);

			/// <summary>
			/// Sends a debug text message.
			/// </summary>
			void DEBUG_SendDebugMessage(string message);
			/// <summary>
			/// Both parameters have defaults, so a bare call uses Unknown and no message.
			/// </summary>
			void GotoResyncState(ReSyncRequestTypeEnum reSyncRequestType = ReSyncRequestTypeEnum.Unknown,string message = null);
			void SendReSyncRequest();
			bool isResyncInProgress();
			ResyncMatchData GetResyncMatchData();
			void ClearResyncMatchData();
    }
}
