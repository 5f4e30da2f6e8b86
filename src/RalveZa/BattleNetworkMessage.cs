/*
 * Describes the battle messages exchanged over the network and the payloads they carry.
 * BattleNetworkMessage converts to and from the flat BattleNetworkMessageVO, whose message type is
 * a plain int. Its data string holds JSON that GetData turns into whatever payload type the caller
 * names. Bundles convert the same way, message by message, keeping list order. Bits 8–15 of a
 * message type pick its category, which the Is... checks test.
 */
using UnityEngine;
using System.Collections.Generic;
using ZeroFormatter;
using Newtonsoft.Json;

namespace RalveZa
{
    public class MatchDataInfo
    {
    }

    public class ResyncMatchData
    {
        public string matchState;
        public int commandCount;
        public List<TrackEvent> trackEvents;
    }

    public class MatchSetupDoneData
    {
        public Dictionary<string,PlayerMatchSettingsVO> playerSettings;
        public MatchSetupDoneData(Dictionary<string,PlayerMatchSettingsVO> playerSettings) {
            this.playerSettings = playerSettings;
        }
    }

    public class GameOverStateData
    {
        public string matchServerStateId;
        public string winnerId;
        public GameOverStateData(string matchServerStateId, string winnerId) {
            this.matchServerStateId = matchServerStateId;
            this.winnerId = winnerId;
        }
    }

    public class BattleNetworkMessage
    {
        /// <summary>
        /// Keeps bits 8–15 of a message type and ignores the low byte; for example, a type value of
        /// 0x0305 masks to 0x0300.
        /// </summary>
        const int MessageCategoryMask = 0xFF00;

        public string data;
        public int messageNr;
        /// <summary>
        /// commandNr and turnNr start at -1 and messageNr at 0. The second constructor keeps -1 for
        /// commandNr and uses -1 as the default for turnNr.
        /// </summary>
        public int commandNr = -1;
        public int turnNr = -1;
        public BattleNetworkMessageType messageType;

        public BattleNetworkMessage(BattleNetworkMessageVO vo)
        {
            this.data = vo.data;
            this.messageNr = vo.message_nr;
            // The int is cast straight to the enum, so a value with no named member keeps its
            // number as it is.
            this.messageType = (BattleNetworkMessageType)vo.message_type;
            this.turnNr = vo.turn_nr;
            this.commandNr = vo.command_nr;
        }

        public BattleNetworkMessage(BattleNetworkMessageType msgType, string msgData = null, int turnNr = -1)
        {
            this.data       = msgData;
            this.messageType= msgType;
            this.turnNr     = turnNr;
        }

        public BattleNetworkMessageVO ToVO()
        {
            return new BattleNetworkMessageVO()
            {
                data        = this.data,
                message_nr  = this.messageNr,
                message_type= (int)this.messageType,
                turn_nr     = this.turnNr,
                command_nr  = this.commandNr,
            };
        }

        public T GetData<T>()
        {
            return JsonConvert.DeserializeObject<T>( data );
        }

        /// <summary>
        /// True when the type's category bits equal the full value of DebugPlayerCommand; the other
        /// category checks below work the same way against their own enum member.
        /// </summary>
        public static bool IsDebugMessage(BattleNetworkMessageType messageType)
        {
            return ((int)messageType & MessageCategoryMask)==(int)BattleNetworkMessageType.DebugPlayerCommand;
        }
        public bool IsDebugMessage()
        {
            return IsDebugMessage( messageType );
        }

        public static bool IsOutOfMatchMessage(BattleNetworkMessageType messageType)
        {
            return ((int)messageType & MessageCategoryMask)==(int)BattleNetworkMessageType.ResyncData;
        }
        public bool IsOutOfMatchMessage()
        {
            return IsOutOfMatchMessage( messageType );
        }

        public static bool IsGameLogicCommand(BattleNetworkMessageType messageType)
        {
            return ((int)messageType & MessageCategoryMask)==(int)BattleNetworkMessageType.PlayerCommand;
        }
        public bool IsGameLogicCommand()
        {
            return IsGameLogicCommand( messageType );
        }

        public static bool IsVisualCommand(BattleNetworkMessageType messageType)
        {
            // Visual commands are those whose category bits are all zero, such as 0x0042.
            return ((int)messageType & MessageCategoryMask)==0;
        }
        public bool IsVisualCommand()
        {
            return IsVisualCommand( messageType );
        }

        public override string ToString ()
        {
            // For resync requests, turnNr is printed as a ReSyncRequestTypeEnum in place of
            // commandNr.
            if (messageType == BattleNetworkMessageType.ResyncDataRequest)
            {
                return string.Format("[ {0}({1}) [{2}] : {3}]", messageType, messageNr, data, (ReSyncRequestTypeEnum)turnNr);
            }
            return string.Format("[ {0}({1}) [{2}] : commandNr: {3} ]", messageType, messageNr, data, commandNr);
        }
    }

    public class BattleNetworkMessageVO
    {
        public string data;         // normal commands: JSON in string form
        public int message_type;    // command id (should be one of BattleNetworkMessageType)
        public int message_nr;
        public int turn_nr;
        public int command_nr;
    }

    public class BattleNetworkMessageBundleModel
    {
        public List<BattleNetworkMessage> messages = new List<BattleNetworkMessage>();
        /// <summary>
        /// Uses the given list itself as the bundle's contents, replacing the empty list set by the
        /// field initializer.
        /// </summary>
        public BattleNetworkMessageBundleModel(List<BattleNetworkMessage> messages)
        {
            this.messages = messages;
        }
        /// <summary>
        /// Builds one BattleNetworkMessage per VO in the bundle's order, adding to the empty list
        /// the field initializer supplies.
        /// </summary>
        public BattleNetworkMessageBundleModel(BattleNetworkMessageBundleVO bundleVo)
        {
            foreach ( BattleNetworkMessageVO messageVo in bundleVo.messages )
            {
                this.messages.Add( new BattleNetworkMessage( messageVo ) );
            }
        }
        public BattleNetworkMessageBundleVO ToVO()
        {
            BattleNetworkMessageBundleVO bundleVO = new BattleNetworkMessageBundleVO();
            foreach ( BattleNetworkMessage message in messages )
            {
                bundleVO.messages.Add( message.ToVO() );
            }
            return bundleVO;
        }

        public override string ToString()
        {
            string str = string.Empty;
            foreach( var msg in messages )
            {
                // Each message ends with a newline, so an empty bundle gives an empty string.
                str = str + msg.ToString() + "\n";
            }
            return str;
        }
    }

    public class BattleNetworkMessageBundleVO
    {
        public List<BattleNetworkMessageVO> messages = new List<BattleNetworkMessageVO>();
    }

    public class DebugBattleSettings
    {
        public bool sendSanityCheckUnit;
    }

    public class DebugSanityCheckUnit
    {
        public int uid;
        public int hp;
    }
}
