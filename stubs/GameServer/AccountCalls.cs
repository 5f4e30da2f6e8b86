// Stand-in of the game's server (not rebuilt): the calls about the account and the connection: login (an account
// per provider and access token, made on a first device login when the client allows it; a session token per
// login), heartbeat, analytics and support (taken and counted), device registration, friends and the leaderboards
// (those of the game data's "leaderboard" list in play now; every player, by pvp cred). A login starts the player's
// daily quest cycle when none runs (Progress).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class AccountCalls
    {
        readonly Server server;

        public AccountCalls(Server server)
        {
            this.server = server;
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["login"] = Login;
            methods["heartbeat"] = call => Server.Ok();
            methods["analytics"] = Taken;
            methods["support/ticket"] = Taken;
            methods["device/register"] = Taken;
            methods["friends/get"] = Server.PlayerOnly(call => With(Server.Ok(), "friends", new JArray()));
            methods["leaderboard/get"] = Server.PlayerOnly(Leaderboard);
        }

        static JObject With(JObject reply, string field, JToken value)
        {
            reply[field] = value;
            return reply;
        }

        static JObject Taken(Call call)
        {
            return Server.Ok();
        }

        JObject Login(Call call)
        {
            Store store = server.store;
            string provider = call.Text("provider_type");
            string token = call.Text("provider_access_token");
            List<string> cmds = call.List("cmds");
            string key = provider + ":" + token;
            string id;
            Player player;
            if (provider == "session")
            {
                if (token == null || !store.sessions.TryGetValue(token, out id)) return Server.Fail("invalid_session", "Unknown session");
                player = store.players[id];
            }
            else if (string.IsNullOrEmpty(token))
            {
                return Server.Fail("invalid_token", "No access token for " + provider);
            }
            else if (cmds.Contains("associate-provider") || cmds.Contains("deactivate-provider"))
            {
                if (call.player == null) return Server.NoSession();
                player = call.player;
                if (cmds.Contains("deactivate-provider"))
                {
                    if (store.accounts.TryGetValue(key, out id) && id == player.id) store.accounts.Remove(key);
                }
                else if (store.accounts.TryGetValue(key, out id) && id != player.id)
                {
                    return Server.Fail("account_exists", "This " + provider + " account belongs to another player");
                }
                else
                {
                    store.accounts[key] = player.id;
                }
            }
            else if (store.accounts.TryGetValue(key, out id))
            {
                player = store.players[id];
            }
            else if (cmds.Contains("allow-account-autocreate"))
            {
                player = NewPlayer(call.Text("name"));
                store.accounts[key] = player.id;
            }
            else
            {
                return Server.Fail("account_not_found", "No account for this " + provider);
            }

            string session = call.token ?? Guid.NewGuid().ToString("N");
            if (call.token == null) store.sessions[session] = player.id;
            new Progress(server).DailyQuests(player);
            List<string> wanted = call.List("return_items_tag_ids");
            JObject reply = Server.Ok();
            reply["session_token"] = session;
            reply["turbo_user_id"] = player.id;
            reply["name"] = player.name;
            reply["photo_url"] = player.photo_url;
            reply["primaryColorIndex"] = player.primaryColorIndex;
            reply["secondaryColorIndex"] = player.secondaryColorIndex;
            reply["level"] = player.level;
            reply["xp"] = player.xp;
            reply["pvp_tier"] = player.pvp_tier;
            reply["pvp_cred"] = player.pvp_cred;
            reply["items"] = new JArray(player.Tagged(wanted).Where(i => !Player.Tags(i).Contains(Player.CURRENCY)));
            reply["currency_balance"] = new JArray(player.Currency());
            reply["ping_server_url"] = server.baseUrl;
            reply["server_time"] = Player.Now();
            return reply;
        }

        /// <summary>A player as the content's new-player file starts one, under the name asked for.</summary>
        Player NewPlayer(string name)
        {
            JObject start = server.content.NewPlayer();
            Player player = start.ToObject<Player>();
            player.items = new List<JObject>();
            player.id = server.store.NewId("player");
            player.name = name ?? "Player " + player.id.Substring(player.id.LastIndexOf('-') + 1);
            foreach (JObject item in (JArray)start["items"] ?? new JArray())
                player.AddItem(item["tag_ids"].Select(t => (string)t), (long?)item["quantity"] ?? 1, (string)item["data"], (string)item["template_id"]);
            server.store.players[player.id] = player;
            return player;
        }

        /// <summary>
        /// The players ranked by pvp cred: max_scores of them from offset_index, and the caller's own rank.
        /// </summary>
        JObject Leaderboard(Call call)
        {
            List<Player> ranked = server.store.players.Values.OrderByDescending(p => p.pvp_cred).ThenBy(p => p.id).ToList();
            int offset = (int?)call.data["offset_index"] ?? 0;
            int count = (int?)call.data["max_scores"] ?? 0;
            Func<Player, JObject> score = p => new JObject { ["turbo_user_id"] = p.id, ["name"] = p.name, ["photo_url"] = p.photo_url, ["score"] = p.pvp_cred };
            JObject reply = Server.Ok();
            reply["scores"] = new JArray(ranked.Skip(offset).Take(count > 0 ? count : ranked.Count).Select(score));
            reply["scores_myrank"] = new JArray(new JObject { ["rankNumber"] = ranked.IndexOf(call.player) + 1, ["score"] = score(call.player) });
            reply["offset_index"] = offset;
            reply["available_leaderboard_ids"] = new JArray(InPlay(server).Select(board => board["id"]));
            return reply;
        }

        /// <summary>The leaderboards of the game data whose time has begun and not ended (an end of 0 never comes).</summary>
        internal static IEnumerable<JToken> InPlay(Server server)
        {
            long now = Player.Now();
            return server.content.List("leaderboard")
                .Where(board => ((long?)board["date_begin"] ?? 0) <= now && ((long?)board["date_end"] ?? 0) is long end && (end == 0 || end > now));
        }
    }
}
