// Stand-in of the game's server (not rebuilt): what a player's play counts. Events: a total an event id, kept in
// Player.events and in the player's events item (a list of { event_id, total }, which the client reads). Daily
// quests: each cycle (to the next midnight UTC, kept in the player's quest cycle timer item: when it expires, in
// milliseconds, and its length, a day in seconds, as the client reads them) the player gets a quest item for each
// achievement of the game data tagged "quest" (its prerequisite events are the quest's goals, its reward entries the
// quest's rewards), each told by a quest_created notification. A completed match counts, for its winner, match_won
// and the mission's id; each counted event advances the winner's open quests that have it as a goal (told by a
// quest_updated notification).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Progress
    {
        public const string EVENTS = "events";
        public const string MATCH_WON = "match_won";
        public const string QUEST_MANAGER = "quest_manager";
        public const string QUEST_TIMER = "quest_cycle_timers";
        public const string QUEST_TAG = "quest";
        public const string QUEST_DAILY = "quest_daily";
        const long DAY = 24 * 60 * 60 * 1000;

        readonly Server server;
        readonly ShopCalls shop;

        public Progress(Server server)
        {
            this.server = server;
            shop = new ShopCalls(server);
        }

        /// <summary>Adds the amount to the player's total of the event; answers the events item, which holds the total.</summary>
        public static JObject Count(Player player, string eventId, long amount)
        {
            player.events[eventId] = Total(player, eventId) + amount;
            JObject item = player.Tagged(new[] { EVENTS }).FirstOrDefault() ?? player.AddItem(new[] { EVENTS }, 1, "[]", EVENTS);
            JArray list = JArray.Parse((string)item["data"] ?? "[]");
            JToken entry = list.FirstOrDefault(e => (string)e["event_id"] == eventId);
            if (entry == null) list.Add(entry = new JObject { ["event_id"] = eventId });
            entry["total"] = player.events[eventId];
            item["data"] = list.ToString(Formatting.None);
            item["date_updated"] = Player.Now();
            return item;
        }

        public static long Total(Player player, string eventId)
        {
            long total;
            return player.events.TryGetValue(eventId, out total) ? total : 0;
        }

        /// <summary>True when the quest's tracked progress reaches each of its goals.</summary>
        public static bool Fulfilled(JObject quest)
        {
            return ((quest["progress_goals"] as JObject) ?? new JObject()).Properties()
                .All(goal => ((int?)quest["progress_tracked"]?[goal.Name] ?? 0) >= (int)goal.Value);
        }

        /// <summary>What the completed match counts for the player (a win: match_won and the mission); answers the items changed.</summary>
        public JArray MatchCompleted(Player player, JObject match)
        {
            List<JObject> changed = new List<JObject>();
            if ((string)match["winner_id"] != player.id) return new JArray();
            foreach (string eventId in new[] { MATCH_WON, (string)match["match_template_id"] }.Where(e => e != null))
            {
                changed.Add(Count(player, eventId, 1));
                changed.AddRange(Advance(player, eventId));
            }
            return new JArray(changed.Distinct());
        }

        /// <summary>The player's open quests with the event as a goal advance by one; answers their items.</summary>
        List<JObject> Advance(Player player, string eventId)
        {
            List<JObject> advanced = new List<JObject>();
            foreach (JObject item in player.Tagged(new[] { QUEST_MANAGER }))
            {
                JObject quest = JObject.Parse((string)item["data"]);
                if ((string)quest["state"] == ItemCalls.QUEST_COMPLETED || quest["progress_tracked"]?[eventId] == null) continue;
                quest["progress_tracked"][eventId] = (int)quest["progress_tracked"][eventId] + 1;
                item["data"] = quest.ToString(Formatting.None);
                item["date_updated"] = Player.Now();
                player.AddItem(new[] { ItemCalls.NOTIFICATION, "quest_updated" }, 1, (string)item["item_id"], null);
                advanced.Add(item);
            }
            return advanced;
        }

        /// <summary>
        /// Starts a new quest cycle for the player when none runs: the last cycle's daily quests and timer go, the data's
        /// quests come, each with its quest_created notification, and the timer of the cycle.
        /// </summary>
        public void DailyQuests(Player player)
        {
            long now = Player.Now();
            JObject timer = player.Tagged(new[] { QUEST_TIMER }).FirstOrDefault();
            if (timer != null && (long)JObject.Parse((string)timer["data"])["quest_cycle_time_expires"] > now) return;
            player.items.RemoveAll(i => i == timer || (Player.Tags(i).Contains(QUEST_MANAGER) && (string)JObject.Parse((string)i["data"])["type"] == QUEST_DAILY));
            JObject cycle = new JObject { ["quest_cycle_time_expires"] = now - now % DAY + DAY, ["quest_cycle_time_length"] = DAY / 1000 };
            player.AddItem(new[] { QUEST_TIMER }, 1, cycle.ToString(Formatting.None), QUEST_TIMER);
            foreach (JToken achievement in server.content.List("achievement").Where(a => a["tag_ids"].Any(t => (string)t == QUEST_TAG)))
            {
                JObject goals = new JObject(achievement["prerequisite_events"].Select(e => new JProperty((string)e["event_id"], (int)e["total"])));
                JObject quest = new JObject
                {
                    ["id"] = achievement["id"], ["type"] = QUEST_DAILY, ["state"] = ItemCalls.QUEST_READY, ["activated"] = false, ["time_lock"] = 0,
                    ["progress_goals"] = goals, ["progress_tracked"] = new JObject(goals.Properties().Select(g => new JProperty(g.Name, 0))),
                    ["reward_records"] = new JArray(achievement["reward_entry_ids"].Select(id => (shop.Entry((string)id) ?? new JObject())["product_records"] ?? new JArray())),
                    ["price"] = new JObject(), ["metadata"] = new JObject()
                };
                JObject item = player.AddItem(new[] { QUEST_MANAGER }, 1, quest.ToString(Formatting.None), (string)achievement["id"]);
                player.AddItem(new[] { ItemCalls.NOTIFICATION, "quest_created" }, 1, (string)item["item_id"], null);
            }
        }
    }
}
