// Stand-in of the game's server (not rebuilt): a player's profile as other players see it: name, picture (the data
// of the player's "photo_url" item when there is one), level, the events counted for the player as stats, and the
// deck collection the player keeps (the data of the "unit_deck_collection" item).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ProfileCalls
    {
        public const string PHOTO_URL = "photo_url";
        public const string DECK_COLLECTION = "unit_deck_collection";

        readonly Server server;

        public ProfileCalls(Server server)
        {
            this.server = server;
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["profile/get"] = Server.PlayerOnly(Profile);
        }

        static string Data(Player player, string tag)
        {
            JObject item = player.Tagged(new[] { tag }).FirstOrDefault(i => string.IsNullOrEmpty((string)i["template_id"]));
            return item == null ? null : (string)item["data"];
        }

        JObject Profile(Call call)
        {
            Player target;
            if (!server.store.players.TryGetValue(call.Text("target_turbo_user_id") ?? "", out target))
                return Server.Fail("player_not_found", "No player " + call.Text("target_turbo_user_id"));
            JObject reply = Server.Ok();
            reply["target_turbo_user_id"] = target.id;
            reply["target_name"] = target.name;
            reply["target_photo_url"] = Data(target, PHOTO_URL) ?? target.photo_url;
            reply["target_level"] = target.level;
            reply["target_stats"] = new JObject(target.events.Select(e => new JProperty(e.Key, e.Value.ToString())));
            reply["target_deck_collection"] = Data(target, DECK_COLLECTION);
            return reply;
        }
    }
}
