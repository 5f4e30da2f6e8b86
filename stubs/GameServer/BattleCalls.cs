// Stand-in of the game's server (not rebuilt): the battle process of PvP matches, at the address a PvP match's
// metadata names (battle_process_host, battle_process_port: this server). The client's BattleNetworkService posts
// it a bundle of messages (battle/match_data, or battle/proxy/match_data through the proxy, which names the match)
// under the player's key; the answer is a bundle for that player: the time when asked (ReqTime), a NetworkAck of
// the last message taken from the player in order, and the messages not yet acknowledged for that player, numbered
// for it from 0: what the other player of the match sent (its commands, tile selections and emotes) and the
// process's own. The process keeps each player's loadout; once both are in, it writes each player's settings into
// the match (the units, buildings and superpowers the player owns, the mission's override, the loadout as deck,
// the colours) and sends both the settings (MatchSetupDone). A surrender completes the match for the other player
// and a player in game over the match for the winner of the last game-over command (MatchCalls.Complete); both
// players then get the match's end (GameOverState), after a surrender with the game-over command that ends the
// turn. The rest (session token, resync request, debug) is only taken.
// battle/debug_setup names the match a debug battle runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class BattleCalls
    {
        // BattleNetworkMessageType: the kinds relayed (PlayerCommand, the visual group below 0x100), the game's and the
        // setup's that the process handles, and the transport.
        public const int PLAYER_COMMAND = 0x1000;
        public const int GAME_OVER_STATE = 0x1001;
        public const int SURRENDER = 0x1003;
        public const int IN_GAME_OVER_STATE = 0x1004;
        public const int PLAYER_LOADOUT = 0x2003;
        public const int MATCH_SETUP_DONE = 0x2004;
        public const int NETWORK_ACK = 0x8000;
        public const int TIME = 0x8001;
        public const int REQ_TIME = 0x8002;
        // The match metadata key of a player's settings, before the player's id (the client's MatchVO).
        public const string PLAYER_SETTINGS = "match_player_settings_";
        // GameOverReason.Surrender, as a game-over command names it.
        public const int GAME_OVER_SURRENDER = 5;

        /// <summary>What the process keeps of one player of a match.</summary>
        class Seat
        {
            public int received = -1;
            public int nextOut;
            public readonly List<JObject> outbox = new List<JObject>();
            public JToken loadout;

            public void Send(JObject message)
            {
                message["message_nr"] = nextOut++;
                outbox.Add(message);
            }
        }

        /// <summary>What the process keeps of a match: its players' seats, the last command's number, the current turn and the winner a game-over command names.</summary>
        class Battle
        {
            public readonly Dictionary<string, Seat> seats;
            public int commandNr;
            public int turnNr;
            public string winnerId;

            public Battle(JObject match)
            {
                seats = match["players"].ToDictionary(p => (string)p["id"], p => new Seat());
            }

            public void SendAll(JObject message)
            {
                foreach (Seat seat in seats.Values) seat.Send((JObject)message.DeepClone());
            }
        }

        readonly Server server;
        readonly MatchCalls matchCalls;
        /// <summary>Match id to its battle.</summary>
        readonly Dictionary<string, Battle> battles = new Dictionary<string, Battle>();

        public BattleCalls(Server server)
        {
            this.server = server;
            matchCalls = new MatchCalls(server);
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

        /// <summary>
        /// The PvP match of the call's match_id, else the key's latest PvP match not completed (an accepted challenge
        /// too), else its latest with a battle (a completed match's last messages are still fetched); null when the key
        /// plays in none.
        /// </summary>
        JObject MatchOf(Call call, string key)
        {
            List<JObject> mine = server.store.matches.Values.Where(m => (string)m["match_type"] == MatchCalls.PVP
                && (call.Text("match_id") == null || (string)m["match_id"] == call.Text("match_id"))
                && m["players"].Any(p => (string)p["id"] == key)).ToList();
            return mine.LastOrDefault(m => call.Text("match_id") != null || !((string)m["state"]).StartsWith("completed"))
                ?? mine.LastOrDefault(m => battles.ContainsKey((string)m["match_id"]));
        }

        /// <summary>A player who plays a challenge has accepted it; the match is in progress once no seat awaits an answer.</summary>
        static void Answer(JObject match, string key)
        {
            JToken seat = match["players"].First(p => (string)p["id"] == key);
            if ((string)seat["state"] != "noresponse") return;
            seat["state"] = "accepted";
            if (match["players"].Any(p => (string)p["state"] == "noresponse")) return;
            match["state"] = "inprogress";
            MatchCalls.Advance(match);
        }

        Battle BattleOf(JObject match)
        {
            Battle battle;
            if (!battles.TryGetValue((string)match["match_id"], out battle)) battles[(string)match["match_id"]] = battle = new Battle(match);
            return battle;
        }

        JObject MatchData(Call call)
        {
            string key = call.Text("key");
            JObject match = MatchOf(call, key);
            if (match == null) return Server.Fail("match_not_found", "No PvP match of " + key);
            Answer(match, key);
            Battle battle = BattleOf(match);
            Seat seat = battle.seats[key];
            JArray answer = new JArray();
            foreach (JObject message in call.data["data"]?["messages"] ?? new JArray())
            {
                int type = (int)message["message_type"];
                int nr = (int)message["message_nr"];
                if (type == REQ_TIME) answer.Add(Message(TIME, GameServer.Player.Now().ToString(), -1, -1));
                else if (type == NETWORK_ACK) seat.outbox.RemoveAll(m => (int)m["message_nr"] <= (int)message["turn_nr"]);
                else if (nr == seat.received + 1)
                {
                    seat.received = nr;
                    if (type == PLAYER_LOADOUT) TakeLoadout(match, battle, seat, (string)message["data"]);
                    else if (type == SURRENDER) End(match, battle, "completed-surrender", battle.seats.Keys.First(id => id != key), true);
                    else if (type == IN_GAME_OVER_STATE && battle.winnerId != null) End(match, battle, "completed-victory", battle.winnerId, false);
                    if (type != PLAYER_COMMAND && (type & 0xFF00) != 0) continue;
                    if (type == PLAYER_COMMAND) Played(battle, message);
                    foreach (Seat other in battle.seats.Values.Where(s => s != seat)) other.Send((JObject)message.DeepClone());
                }
            }
            answer.Add(Message(NETWORK_ACK, null, -1, seat.received));
            foreach (JObject message in seat.outbox) answer.Add(message);
            JObject reply = Server.Ok();
            reply["data"] = new JObject { ["messages"] = answer };
            return reply;
        }

        /// <summary>Follows the command number and the turn (an end of turn starts the next), and the winner a game-over command names.</summary>
        static void Played(Battle battle, JObject command)
        {
            string data = (string)command["data"] ?? "";
            battle.commandNr = Math.Max(battle.commandNr, (int)command["command_nr"]);
            battle.turnNr = (int)command["turn_nr"] + (data.StartsWith("[end,") ? 1 : 0);
            if (data.StartsWith("[gameover,")) battle.winnerId = data.Split(',')[1];
        }

        /// <summary>Keeps the loadout; once both players' are in, sets the match up and tells both.</summary>
        void TakeLoadout(JObject match, Battle battle, Seat seat, string deck)
        {
            seat.loadout = JToken.Parse(deck ?? "null");
            if (battle.seats.Values.Any(s => s.loadout == null) || battle.seats.Keys.All(id => match["metadata"][PLAYER_SETTINGS + id] != null)) return;
            JObject settings = new JObject();
            foreach (KeyValuePair<string, Seat> player in battle.seats)
            {
                settings[player.Key] = PlayerSettings(match, player.Key, player.Value.loadout);
                match["metadata"][PLAYER_SETTINGS + player.Key] = settings[player.Key].ToString(Newtonsoft.Json.Formatting.None);
            }
            match["state"] = "inprogress";
            MatchCalls.Advance(match);
            battle.SendAll(Message(MATCH_SETUP_DONE, new JObject { ["playerSettings"] = settings }.ToString(Newtonsoft.Json.Formatting.None), -1, -1));
        }

        /// <summary>
        /// A player's settings in the match: for each unit class (a senso by its own id), the unit or building of the
        /// highest level the player owns, for each superpower type the one it owns, then the mission's override; the
        /// loadout as deck; the player's colours.
        /// </summary>
        JObject PlayerSettings(JObject match, string playerId, JToken deck)
        {
            Player player = server.store.players[playerId];
            JObject refs = new JObject();
            Dictionary<string, int> levels = new Dictionary<string, int>();
            foreach (JObject item in player.Tagged(new[] { "unit_data", "building_data" }))
            {
                JToken unit = server.content.Data("unit", (string)item["template_id"]);
                if (unit == null) continue;
                string unitClass = (string)unit["unit_class"] == "senso" ? (string)unit["id"] : (string)unit["unit_class"];
                int level = (int?)unit["upgrade_level"] ?? 0;
                if (levels.ContainsKey(unitClass) && levels[unitClass] >= level) continue;
                levels[unitClass] = level;
                refs[unitClass] = unit["id"];
            }
            foreach (JObject item in player.Tagged(new[] { "superpower_data" }))
            {
                JToken superPower = server.content.Data("component-units", (string)item["template_id"]);
                if (superPower != null) refs[(string)superPower["type"]] = superPower["id"];
            }
            JToken mission = server.content.Data("mission", (string)match["match_template_id"]);
            foreach (JProperty entry in (mission?["unit_class_id_to_unit_data_refs_override"] as JObject ?? new JObject()).Properties())
                refs[entry.Name] = entry.Value;
            return new JObject
            {
                ["unitClassIdToUnitDataRefs"] = refs, ["deck"] = deck,
                ["primaryColor"] = player.primaryColorIndex, ["secondaryColor"] = player.secondaryColorIndex
            };
        }

        /// <summary>Completes the match (once) and sends both players its end; a surrender is followed by the game-over command.</summary>
        void End(JObject match, Battle battle, string state, string winnerId, bool surrender)
        {
            if (((string)match["state"]).StartsWith("completed")) return;
            JArray updated;
            matchCalls.Complete(match, state, winnerId, surrender, null, out updated);
            battle.SendAll(Message(GAME_OVER_STATE, new JObject { ["matchServerStateId"] = state, ["winnerId"] = winnerId }.ToString(Newtonsoft.Json.Formatting.None), -1, -1));
            if (!surrender) return;
            JObject gameOver = Message(PLAYER_COMMAND, "[gameover," + winnerId + "," + GAME_OVER_SURRENDER + "]", -1, battle.turnNr);
            gameOver["command_nr"] = ++battle.commandNr;
            battle.SendAll(gameOver);
        }

        JObject DebugSetup(Call call)
        {
            JObject match;
            server.store.matches.TryGetValue(call.Text("match_id") ?? "", out match);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            BattleOf(match);
            return Server.Ok();
        }
    }
}
