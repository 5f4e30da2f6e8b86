// Stand-in of the game's server (not rebuilt): what a completed match gives its players, from the game data. The
// match's mission (its match_template_id in data/mission.json) names, for each way a player ends it (a first win, a
// win, a surrender, a loss), an amount [min, max] of each reward type: the player's item of that tag gains it (a
// currency's balance, "xp"); a first win also draws one reward entry (a shop entry) of each group of
// match_reward_table_first_win, by weight. Experience raises the player's level as data/experience.json counts it,
// and each level reached gives its reward entries and tells the player by a level_changed notification. Cred
// ("pvp_cred", never below 0) is the player's pvp_cred: its change is told by a pvp_cred_updated notification, the tier
// of data/cred.json that it enters by pvp_tier_updated, and each prize of the season in play whose star power it
// passes becomes the player's leaderboard reward quest (quest_created and leaderboard_reward notifications), which
// tracks the player's rank on the ranked board then.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class MatchRewards
    {
        public const string XP = "xp";
        public const string PVP_CRED = "pvp_cred";
        public const string INVENTORY_UPDATED = "inventory_updated";
        public const string LEVEL_CHANGED = "level_changed";

        readonly Server server;
        readonly ShopCalls shop;
        readonly Random random = new Random();

        public MatchRewards(Server server)
        {
            this.server = server;
            shop = new ShopCalls(server);
        }

        /// <summary>
        /// Gives the player what the completed match brings it; answers the items given (an amount of a balance or
        /// item as { template_id, tag_ids, quantity }) and the items whose amounts changed.
        /// </summary>
        public JArray Give(Player player, JObject match, out JArray updated)
        {
            JArray given = new JArray();
            updated = new JArray();
            JToken mission = server.content.Data("mission", (string)match["match_template_id"]);
            if (mission == null || (string)match["state"] == "completed-declined") return given;
            bool won = (string)match["winner_id"] == player.id;
            bool firstWin = won && !server.store.matches.Values.Any(m => m != match && (string)m["winner_id"] == player.id
                && (string)m["match_template_id"] == (string)mission["id"]);
            int cred = player.pvp_cred;
            string table = firstWin ? "match_reward_first_win" : won ? "match_reward_win" : (bool)match["is_surrender"] ? "match_reward_surrender" : "match_reward_loss";
            foreach (JProperty reward in (mission[table] as JObject ?? new JObject()).Properties())
            {
                long amount = random.Next((int)reward.Value.First(), (int)reward.Value.Last() + 1);
                JObject item = Gain(player, reward.Name, amount);
                given.Add(new JObject { ["template_id"] = reward.Name, ["tag_ids"] = item["tag_ids"].DeepClone(), ["quantity"] = amount });
                updated.Add(item);
            }
            if (firstWin)
                foreach (JToken group in mission["match_reward_table_first_win"] ?? new JArray())
                    foreach (JToken reward in Grant(player, Draw((JArray)group))) given.Add(reward);
            foreach (JToken reward in LevelUp(player)) given.Add(reward);
            if (player.pvp_cred != cred) CredChanged(player, cred);
            return given;
        }

        /// <summary>The player's item of the tag (made when it has none) gains the amount.</summary>
        static JObject Gain(Player player, string tag, long amount)
        {
            JObject item = player.Tagged(new[] { tag }).FirstOrDefault() ?? player.AddItem(new[] { tag }, 0, null, tag);
            item["quantity"] = (long)item["quantity"] + amount;
            item["date_updated"] = Player.Now();
            if (tag == XP) player.xp = (int)(long)item["quantity"];
            if (tag == PVP_CRED) item["quantity"] = player.pvp_cred = (int)Math.Max(0, player.pvp_cred + amount);
            return item;
        }

        /// <summary>Tells the player of its cred, and of the tier and the season's prizes that the cred, once before, now reaches.</summary>
        void CredChanged(Player player, int before)
        {
            player.AddItem(new[] { ItemCalls.NOTIFICATION, "pvp_cred_updated" }, 1, player.pvp_cred.ToString(), null);
            int tier = server.content.List("cred").Where(t => (int)t["cred_entrance_requirement"] <= player.pvp_cred).Select(t => (int)t["tier"]).DefaultIfEmpty(0).Max();
            if (tier != player.pvp_tier) player.AddItem(new[] { ItemCalls.NOTIFICATION, "pvp_tier_updated" }, 1, (player.pvp_tier = tier).ToString(), null);
            foreach (JToken season in AccountCalls.InPlay(server).Where(board => (string)board["type"] == "season"))
                foreach (JToken prize in season["reward_ids"].Where(r => (long)r["starpower"] >= before && (long)r["starpower"] < player.pvp_cred))
                {
                    JObject entry = shop.Entry((string)prize["reward"]) ?? new JObject();
                    JObject quest = new JObject
                    {
                        ["id"] = season["id"], ["type"] = "quest_leaderboard_reward", ["state"] = ItemCalls.QUEST_READY, ["activated"] = false, ["time_lock"] = 0,
                        ["progress_goals"] = new JObject(), ["progress_tracked"] = new JObject { ["rank"] = server.store.players.Values.Count(p => p.pvp_cred > player.pvp_cred) + 1 }, ["price"] = new JObject(),
                        ["metadata"] = new JObject { ["info"] = entry["name"] }, ["reward_records"] = new JArray { entry["product_records"] ?? new JArray() }
                    };
                    string itemId = (string)player.AddItem(new[] { Progress.QUEST_MANAGER }, 1, quest.ToString(Newtonsoft.Json.Formatting.None), (string)season["id"])["item_id"];
                    player.AddItem(new[] { ItemCalls.NOTIFICATION, "quest_created" }, 1, itemId, null);
                    player.AddItem(new[] { ItemCalls.NOTIFICATION, "leaderboard_reward" }, 1, itemId, null);
                }
        }

        /// <summary>One reward entry id of the group, drawn by weight.</summary>
        string Draw(JArray group)
        {
            int roll = random.Next(Math.Max(1, group.Sum(e => (int?)e["weight"] ?? 0)));
            foreach (JToken entry in group)
                if ((roll -= (int?)entry["weight"] ?? 0) < 0) return (string)entry["reward_entry_id"];
            return (string)group.Last?["reward_entry_id"];
        }

        JArray Grant(Player player, string entryId)
        {
            JObject entry = entryId == null ? null : shop.Entry(entryId);
            return shop.Grant(player, entry == null ? null : entry["product_records"]);
        }

        /// <summary>Raises the player's level to the last that its experience reaches; answers the rewards of the levels reached.</summary>
        JArray LevelUp(Player player)
        {
            JArray rewards = new JArray();
            byte[] data = server.content.Get("data/experience.json");
            if (data == null) return rewards;
            JObject levels = JObject.Parse(Encoding.UTF8.GetString(data));
            int reached = levels.Properties().Where(l => (long)l.Value["experience"] <= player.xp).Select(l => int.Parse(l.Name)).DefaultIfEmpty(player.level).Max();
            if (reached <= player.level) return rewards;
            for (int level = player.level + 1; level <= reached; level++)
                foreach (JToken entry in (levels[level.ToString()] ?? new JObject())["reward_entry_ids"] ?? new JArray())
                    foreach (JToken reward in Grant(player, (string)entry)) rewards.Add(reward);
            player.level = reached;
            player.AddItem(new[] { ItemCalls.NOTIFICATION, LEVEL_CHANGED }, 1, reached.ToString(), null);
            return rewards;
        }

        /// <summary>Tells the player of what it was given by an inventory_updated notification.</summary>
        public static void Notify(Player player, JArray added, JArray updated)
        {
            JObject notification = player.AddItem(new[] { ItemCalls.NOTIFICATION, INVENTORY_UPDATED }, 1, null, null);
            notification["metadata"] = new JObject
            {
                ["inventory_items_added"] = added.ToString(Newtonsoft.Json.Formatting.None),
                ["inventory_items_updated"] = updated.ToString(Newtonsoft.Json.Formatting.None),
                ["currency_balance"] = new JArray(player.Currency()).ToString(Newtonsoft.Json.Formatting.None)
            };
        }
    }
}
