// Stand-in of the game's server (not rebuilt): the battle process of PvP matches, at the address a PvP match's
// metadata names (battle_process_host, battle_process_port: this server). The client's BattleNetworkService posts
// it a bundle of messages (battle/match_data, or battle/proxy/match_data through the proxy, which names the match)
// under the player's key; the answer is a bundle for that player: the time when asked (ReqTime), a NetworkAck of
// the last message taken from the player in order, and the messages not yet acknowledged that the other player of
// the match sent (its commands, tile selections and emotes), numbered for that player from 0. The other messages
// (session token, loadout, resync request, surrender, debug) are the process's own and are only taken.
// battle/debug_setup names the match a debug battle runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class BattleCalls
    {
        // BattleNetworkMessageType: the kinds relayed (PlayerCommand, the visual group below 0x100) and the transport.
        public const int PLAYER_COMMAND = 0x1000;
        public const int NETWORK_ACK = 0x8000;
        public const int TIME = 0x8001;
        public const int REQ_TIME = 0x8002;

        /// <summary>What the process keeps of one player of a match.</summary>
        class Seat
        {
            public int received = -1;
            public int nextOut;
            public readonly List<JObject> outbox = new List<JObject>();
        }

        readonly Server server;
        /// <summary>Match id to its players' seats, by player key.</summary>
        readonly Dictionary<string, Dictionary<string, Seat>> battles = new Dictionary<string, Dictionary<string, Seat>>();

        public BattleCalls(Server server)
        {
            this.server = server;
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["battle/match_data"] = MatchData;
            methods["battle/proxy/match_data"] = MatchData;
            methods["battle/debug_setup"] = DebugSetup;
        }

        static JObject Message(int type, string data, int messageNr, int turnNr)
        {
            return new JObject { ["data"] = data, ["message_type"] = type, ["message_nr"] = messageNr, ["turn_nr"] = turnNr, ["command_nr"] = -1 };
        }

        /// <summary>The PvP match of the call's match_id, else the key's latest PvP match in progress; null when the key plays in none.</summary>
        JObject MatchOf(Call call, string key)
        {
            return server.store.matches.Values.LastOrDefault(m => (string)m["match_type"] == MatchCalls.PVP
                && (call.Text("match_id") != null ? (string)m["match_id"] == call.Text("match_id") : (string)m["state"] == "inprogress")
                && m["players"].Any(p => (string)p["id"] == key));
        }

        Dictionary<string, Seat> Battle(JObject match)
        {
            Dictionary<string, Seat> seats;
            if (!battles.TryGetValue((string)match["match_id"], out seats))
                battles[(string)match["match_id"]] = seats = match["players"].ToDictionary(p => (string)p["id"], p => new Seat());
            return seats;
        }

        JObject MatchData(Call call)
        {
            string key = call.Text("key");
            JObject match = MatchOf(call, key);
            if (match == null) return Server.Fail("match_not_found", "No PvP match of " + key);
            Dictionary<string, Seat> seats = Battle(match);
            Seat seat = seats[key];
            JArray answer = new JArray();
            foreach (JToken message in call.data["data"]?["messages"] ?? new JArray())
            {
                int type = (int)message["message_type"];
                int nr = (int)message["message_nr"];
                if (type == REQ_TIME) answer.Add(Message(TIME, GameServer.Player.Now().ToString(), -1, -1));
                else if (type == NETWORK_ACK) seat.outbox.RemoveAll(m => (int)m["message_nr"] <= (int)message["turn_nr"]);
                else if (nr == seat.received + 1)
                {
                    seat.received = nr;
                    if (type != PLAYER_COMMAND && (type & 0xFF00) != 0) continue;
                    foreach (Seat other in seats.Values.Where(s => s != seat))
                    {
                        JObject relayed = (JObject)message.DeepClone();
                        relayed["message_nr"] = other.nextOut++;
                        other.outbox.Add(relayed);
                    }
                }
            }
            answer.Add(Message(NETWORK_ACK, null, -1, seat.received));
            foreach (JObject message in seat.outbox) answer.Add(message);
            JObject reply = Server.Ok();
            reply["data"] = new JObject { ["messages"] = answer };
            return reply;
        }

        JObject DebugSetup(Call call)
        {
            JObject match;
            server.store.matches.TryGetValue(call.Text("match_id") ?? "", out match);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            Battle(match);
            return Server.Ok();
        }
    }
}
