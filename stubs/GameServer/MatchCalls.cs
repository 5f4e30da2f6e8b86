// Stand-in of the game's server (not rebuilt): the calls about matches: create (against the CPU, a mission's AI, a
// player, or pass and play), get (all, active, archived or by id; fetching a finished match archives it for the
// player), update (turn actions, snapshot, next player, settings, metadata, a paid unlock; refused when the
// update_sequence is not the match's), complete (once: each player gets what the match gives it, MatchRewards, and
// what it counts, Progress),
// delete, and the matchmaker, which pairs two players of one queue into a PvP match, run by the battle process at the
// address its metadata names (this server: BattleCalls). The other players of a match hear of it through
// notification items; a push that nudges them is recorded, not delivered. A match made from a mission
// gets the mission's tags in its metadata.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class MatchCalls
    {
        public const string PVP = "pvp";
        public const string DEFAULT_QUEUE = "pvp";
        // The tag of the PvP missions in the game data (the client's MissionVO.PVP_MATCH_META_KEY).
        public const string PVP_MISSION_TAG = "match_pvp";

        readonly Server server;
        readonly MatchRewards rewards;
        readonly Progress progress;

        public MatchCalls(Server server)
        {
            this.server = server;
            rewards = new MatchRewards(server);
            progress = new Progress(server);
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["match/create"] = Server.PlayerOnly(Create);
            methods["match/get"] = Server.PlayerOnly(Get);
            methods["match/update"] = Server.PlayerOnly(Update);
            methods["match/complete"] = Server.PlayerOnly(Complete);
            methods["match/delete"] = Server.PlayerOnly(Delete);
            methods["matchmaker"] = Server.PlayerOnly(Matchmaker);
            methods["notification/push"] = Server.PlayerOnly(Push);
        }

        static JObject Matches(params JObject[] matches)
        {
            JObject reply = Server.Ok();
            reply["matches"] = new JArray(matches.Select(m => m.DeepClone()));
            return reply;
        }

        static JObject PlayerOf(JObject match, string playerId)
        {
            return match["players"].Cast<JObject>().FirstOrDefault(p => (string)p["id"] == playerId);
        }

        /// <summary>The match of the call's match_id when the caller plays in it, else null.</summary>
        JObject Own(Call call)
        {
            JObject match;
            server.store.matches.TryGetValue(call.Text("match_id") ?? "", out match);
            return match != null && PlayerOf(match, call.player.id) != null ? match : null;
        }

        static JObject Seat(Player player, string state)
        {
            return new JObject
            {
                ["id"] = player.id, ["name"] = player.name, ["state"] = state, ["photo_url"] = player.photo_url, ["archived"] = false,
                ["level"] = player.level, ["primaryColorIndex"] = player.primaryColorIndex, ["secondaryColorIndex"] = player.secondaryColorIndex
            };
        }

        JObject NewMatch(string type, string mapId, string templateId, string settings, Dictionary<string, string> metadata, params JObject[] players)
        {
            JObject match = new JObject
            {
                ["update_sequence"] = 1, ["match_id"] = server.store.NewId("match"), ["match_type"] = type,
                ["match_template_id"] = templateId, ["match_settings"] = settings, ["map_id"] = mapId,
                ["state"] = players.All(p => (string)p["state"] != "noresponse") ? "inprogress" : "initiating",
                ["current_turn_id"] = players[0]["id"], ["winner_id"] = null, ["is_surrender"] = false,
                ["players"] = new JArray(players), ["chat_ids"] = new JArray(), ["turn_actions"] = null, ["final_snapshot"] = null,
                ["match_reward_currency"] = new JObject(), ["metadata"] = JObject.FromObject(metadata),
                ["item_inventory_server_url"] = server.baseUrl, ["turns"] = 0, ["date_updated"] = GameServer.Player.Now()
            };
            if (type == PVP)
            {
                Uri battleProcess = new Uri(server.baseUrl);
                match["metadata"]["battle_process_host"] = battleProcess.Host;
                match["metadata"]["battle_process_port"] = battleProcess.Port.ToString();
            }
            server.store.matches[(string)match["match_id"]] = match;
            return match;
        }

        /// <summary>Tells the match's other (human) players that it changed, by a notification item of the kind.</summary>
        void Notify(JObject match, string exceptPlayerId, string kind)
        {
            foreach (JObject seat in match["players"])
            {
                Player other;
                if ((string)seat["id"] == exceptPlayerId || !server.store.players.TryGetValue((string)seat["id"], out other)) continue;
                other.AddItem(new[] { ItemCalls.NOTIFICATION, kind }, (long)match["update_sequence"], (string)match["match_id"], null);
            }
        }

        JObject Create(Call call)
        {
            string type = call.Text("match_type");
            string opponentId = call.Text("opponent_id");
            Player opponent = null;
            if (opponentId != null) server.store.players.TryGetValue(opponentId, out opponent);
            if (type == PVP && opponent == null) return Server.Fail("player_not_found", "No player " + opponentId);
            // An opponent who is no player of this server is the CPU or a mission's AI, there from the start.
            JObject other = opponent != null ? Seat(opponent, "noresponse")
                : new JObject { ["id"] = opponentId ?? call.player.id + "-local", ["name"] = opponentId ?? call.player.name, ["state"] = "accepted", ["archived"] = false, ["level"] = 1, ["primaryColorIndex"] = 1, ["secondaryColorIndex"] = 0 };
            // The mission's tags go into the metadata, where the client reads the match's kind (no_deck, match_practice...).
            Dictionary<string, string> metadata = call.Map("metadata");
            JToken mission = server.content.Data("mission", call.Text("match_template_id"));
            foreach (string tag in (mission?["tag_ids"] ?? new JArray()).Select(t => (string)t).Where(t => !metadata.ContainsKey(t))) metadata[tag] = "true";
            JObject match = NewMatch(type, call.Text("map_id"), call.Text("match_template_id"), call.Text("match_settings"), metadata, Seat(call.player, "creator"), other);
            Notify(match, call.player.id, "match_created_invite");
            return Matches(match);
        }

        JObject Get(Call call)
        {
            List<string> ids = call.List("match_ids");
            List<JObject> mine = server.store.matches.Values.Where(m => PlayerOf(m, call.player.id) != null).ToList();
            List<JObject> found = new List<JObject>();
            foreach (string id in ids)
            {
                if (id == "all") found.AddRange(mine);
                else if (id == "all-active") found.AddRange(mine.Where(m => !(bool)PlayerOf(m, call.player.id)["archived"]));
                else if (id == "all-archived") found.AddRange(mine.Where(m => (bool)PlayerOf(m, call.player.id)["archived"]));
                else found.AddRange(mine.Where(m => (string)m["match_id"] == id));
            }
            JObject reply = Matches(found.Distinct().ToArray());
            // A finished match asked for by its id has been seen: it moves to the player's archive.
            foreach (JObject match in found.Where(m => ids.Contains((string)m["match_id"]) && ((string)m["state"]).StartsWith("completed")))
                PlayerOf(match, call.player.id)["archived"] = true;
            return reply;
        }

        JObject Update(Call call)
        {
            JObject match = Own(call);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            if ((int?)call.data["update_sequence"] != (int)match["update_sequence"])
            {
                JObject stale = Matches(match);
                stale["ack"] = false;
                stale["return_code"] = "invalid_update_sequence";
                stale["return_info"] = "The match was updated since";
                return stale;
            }
            JObject payment = call.data["payment"] as JObject;
            if (!call.player.Pay(payment == null ? null : payment.ToObject<Dictionary<string, int>>())) return Server.Fail("insufficient_funds", "Not enough currency");
            if (call.List("cmds").Contains("purchase-unlock")) ((JObject)match["metadata"]).Remove("time_lock");
            foreach (string field in new[] { "turn_actions", "final_snapshot", "match_settings" })
                if (call.Text(field) != null) match[field] = call.Text(field);
            string next = call.Text("next_player_id");
            if (next != null && next != (string)match["current_turn_id"])
            {
                match["current_turn_id"] = next;
                match["turns"] = (int)match["turns"] + 1;
            }
            foreach (KeyValuePair<string, string> meta in call.Map("add_metadata")) match["metadata"][meta.Key] = meta.Value;
            foreach (string key in call.Map("remove_metadata").Keys) ((JObject)match["metadata"]).Remove(key);
            Advance(match);
            Notify(match, call.player.id, "match_updated");
            JObject reply = Matches(match);
            reply["currency_balance"] = new JArray(call.player.Currency());
            return reply;
        }

        static void Advance(JObject match)
        {
            match["update_sequence"] = (int)match["update_sequence"] + 1;
            match["date_updated"] = GameServer.Player.Now();
        }

        JObject Complete(Call call)
        {
            JObject match = Own(call);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            int sequence = (int?)call.data["update_sequence"] ?? 0;
            if (sequence != 0 && sequence != (int)match["update_sequence"]) return Server.Fail("invalid_update_sequence", "The match was updated since");
            bool completed = ((string)match["state"]).StartsWith("completed");
            match["state"] = call.Text("state");
            match["winner_id"] = call.Text("winner_id");
            match["is_surrender"] = (bool?)call.data["is_surrender"] ?? false;
            if (call.Text("state") == "completed-declined") PlayerOf(match, call.player.id)["state"] = "declined";
            Advance(match);
            Notify(match, call.player.id, "match_completed");
            JObject reply = Matches(match);
            reply["inventory_items"] = new JArray();
            reply["updated_inventory_items"] = new JArray();
            // Each player of the match gets its rewards: the caller in the answer, the others by a notification.
            foreach (JObject seat in completed ? new JArray() : match["players"])
            {
                Player player;
                if (!server.store.players.TryGetValue((string)seat["id"], out player)) continue;
                JArray updated;
                JArray given = rewards.Give(player, match, out updated);
                foreach (JToken item in progress.MatchCompleted(player, match)) updated.Add(item);
                if (player == call.player)
                {
                    reply["inventory_items"] = given;
                    reply["updated_inventory_items"] = updated;
                }
                else if (given.Count > 0) MatchRewards.Notify(player, given, updated);
            }
            reply["currency_balance"] = new JArray(call.player.Currency());
            return reply;
        }

        JObject Delete(Call call)
        {
            JObject match = Own(call);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            server.store.matches.Remove((string)match["match_id"]);
            return Matches();
        }

        /// <summary>Records a push to each other player of the caller's match (a device service delivers it; not rebuilt).</summary>
        JObject Push(Call call)
        {
            JObject match = Own(call);
            if (match == null) return Server.Fail("match_not_found", "No match " + call.Text("match_id"));
            foreach (JObject seat in match["players"].Where(p => (string)p["id"] != call.player.id))
                server.store.pushes.Add(new JObject { ["to"] = seat["id"], ["from"] = call.player.id, ["match_id"] = match["match_id"], ["date"] = GameServer.Player.Now() });
            return Server.Ok();
        }

        /// <summary>
        /// metadata says what to do: "get" the queues, "enter" one (the second player to wait in a queue gets a PvP
        /// match with the first, on the map asked for or else the game data's first, and both hear of it), "cancel" or
        /// "cancel_check" the wait.
        /// </summary>
        JObject Matchmaker(Call call)
        {
            Dictionary<string, string> metadata = call.Map("metadata");
            Dictionary<string, string> waiting = server.store.waiting;
            JObject reply = Server.Ok();
            if (metadata.ContainsKey("get"))
            {
                reply["available_queues"] = new JArray(new JObject { ["id"] = DEFAULT_QUEUE, ["name"] = "PvP", ["description"] = "Player vs Player", ["match_queue"] = DEFAULT_QUEUE });
            }
            else if (metadata.ContainsKey("enter"))
            {
                string queue = call.Text("match_queue") ?? DEFAULT_QUEUE;
                string otherId;
                if (waiting.TryGetValue(queue, out otherId) && otherId != call.player.id)
                {
                    waiting.Remove(queue);
                    Player other = server.store.players[otherId];
                    // A queue's match is the game data's first PvP mission (its results and rewards are the mission's),
                    // on the map asked for, else the mission's, else the first map.
                    JToken mission = server.content.List("mission").FirstOrDefault(m => m["tag_ids"].Any(t => (string)t == PVP_MISSION_TAG));
                    string mapId = call.Text("map_id");
                    if (string.IsNullOrEmpty(mapId)) mapId = mission != null ? (string)mission["map_id"] : server.content.Maps().FirstOrDefault();
                    JObject match = NewMatch(PVP, mapId, mission == null ? null : (string)mission["id"], null, call.Map("metadata"), Seat(other, "accepted"), Seat(call.player, "accepted"));
                    Notify(match, null, "match_created");
                }
                else
                {
                    waiting[queue] = call.player.id;
                }
            }
            else if (metadata.ContainsKey("cancel") || metadata.ContainsKey("cancel_check"))
            {
                foreach (string queue in waiting.Where(w => w.Value == call.player.id).Select(w => w.Key).ToList()) waiting.Remove(queue);
                reply["return_code"] = "cancel_matchmaker_queue";
            }
            return reply;
        }
    }
}
