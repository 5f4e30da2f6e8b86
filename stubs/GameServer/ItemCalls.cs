// Stand-in of the game's server (not rebuilt): the calls about a player's items: get (by ids, by tags, the currency
// balance, or the app manifests, which need no session), create, update, delete, notifications (with the server's
// time), counted events, achievements (each claimed once when earned, giving its reward entries), quests (activated,
// bought or redeemed when done, giving their rewards), upgrades (paid with items and currency, giving their output
// entries), and gacha crates (opened once, giving the product records their data lists under "rewards"). The data of
// the user-name item is the player's name, which the login answers: an empty one is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ItemCalls
    {
        public const string APP_MANIFESTS = "get-app-manifests";
        public const string NOTIFICATION = "notification";
        public const string SERVER_TIME = "server_time";
        public const string ACHIEVEMENTS = "achievements";
        public const string QUEST_READY = "quest_state_ready";
        public const string QUEST_COMPLETED = "quest_state_completed";
        public const string USER_NAME = "name_turbo_username";

        readonly Server server;
        readonly ShopCalls shop;

        public ItemCalls(Server server)
        {
            this.server = server;
            shop = new ShopCalls(server);
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["item/get"] = Get;
            methods["item/create"] = Server.PlayerOnly(Create);
            methods["item/update"] = Server.PlayerOnly(Update);
            methods["item/delete"] = Server.PlayerOnly(Delete);
            methods["notification/get"] = Server.PlayerOnly(Notifications);
            methods["event/track"] = Server.PlayerOnly(TrackEvents);
            methods["achievement/claim"] = Server.PlayerOnly(ClaimAchievement);
            methods["quest"] = Server.PlayerOnly(Quest);
            methods["gacha/open"] = Server.PlayerOnly(OpenGacha);
            methods["upgrade"] = Server.PlayerOnly(Upgrade);
        }

        static JObject Items(string field, IEnumerable<JObject> items, JObject reply = null)
        {
            reply = reply ?? Server.Ok();
            reply[field] = new JArray(items);
            return reply;
        }

        static JObject Touch(JObject item)
        {
            item["date_updated"] = GameServer.Player.Now();
            return item;
        }

        JObject Get(Call call)
        {
            List<string> tags = call.List("tag_ids");
            if (tags.Contains(APP_MANIFESTS))
            {
                Dictionary<string, string> session = call.Map("session_data");
                string branch, version;
                session.TryGetValue("app_manifest_data_branch", out branch);
                session.TryGetValue("app_manifest_data_environment_version", out version);
                return Items("items", server.content.AppManifests(branch, version));
            }
            if (call.player == null) return Server.NoSession();
            if (call.List("cmds").Contains(GameServer.Player.CURRENCY)) return Items("items", call.player.Currency());
            List<string> ids = call.List("item_ids");
            IEnumerable<JObject> items = call.player.items;
            if (ids.Count > 0) items = items.Where(i => ids.Contains((string)i["item_id"]));
            if (tags.Count > 0) items = items.Where(i => GameServer.Player.Tags(i).Any(tags.Contains));
            return Items("items", items);
        }

        JObject Create(Call call)
        {
            List<string> tags = call.List("tag_ids");
            if (tags.Count == 0) return Server.Fail("invalid_item", "An item needs a tag");
            return Items("items", new[] { call.player.AddItem(tags, (long?)call.data["quantity"] ?? 1, call.Text("data"), call.Text("template_id")) });
        }

        JObject Update(Call call)
        {
            JObject item = call.player.Item(call.Text("item_id"));
            if (item == null) return Server.Fail("item_not_found", "No item " + call.Text("item_id"));
            if (GameServer.Player.Tags(item).Contains(USER_NAME))
            {
                if (string.IsNullOrWhiteSpace(call.Text("data"))) return Server.Fail("invalid_name", "A name can't be empty");
                call.player.name = call.Text("data");
            }
            if (call.Text("data") != null) item["data"] = call.Text("data");
            List<string> tags = GameServer.Player.Tags(item).Except(call.List("remove_tag_ids")).ToList();
            tags.AddRange(call.List("add_tag_ids").Where(t => !tags.Contains(t)));
            item["tag_ids"] = new JArray(tags.ToArray());
            return Items("items", new[] { Touch(item) });
        }

        JObject Delete(Call call)
        {
            List<string> ids = call.List("item_ids");
            List<string> tags = call.List("tag_ids");
            List<JObject> gone = call.player.items.Where(i => ids.Contains((string)i["item_id"]) || GameServer.Player.Tags(i).Any(tags.Contains)).ToList();
            call.player.items.RemoveAll(gone.Contains);
            return Items("items", gone);
        }

        /// <summary>The player's notifications of the tags asked for, after an item that tells the server's time.</summary>
        JObject Notifications(Call call)
        {
            JObject time = new JObject { ["item_id"] = SERVER_TIME, ["tag_ids"] = new JArray(NOTIFICATION, SERVER_TIME), ["quantity"] = GameServer.Player.Now(), ["date_updated"] = GameServer.Player.Now() };
            return Items("items", new[] { time }.Concat(call.player.Tagged(call.List("tag_ids"))));
        }

        /// <summary>Adds each event's count to the player's total, and answers the totals.</summary>
        JObject TrackEvents(Call call)
        {
            JArray totals = new JArray();
            foreach (JToken e in (JArray)call.data["events"] ?? new JArray())
            {
                string id = (string)e["event_id"];
                Progress.Count(call.player, id, (long?)e["total"] ?? 0);
                totals.Add(new JObject { ["event_id"] = id, ["total"] = call.player.events[id] });
            }
            JObject reply = Server.Ok();
            reply["events"] = totals;
            return reply;
        }

        /// <summary>
        /// Claims an achievement of the game data once, when the player's counts reach its prerequisite events: its reward
        /// entries (shop entries) are given, and the claim is kept in the player's achievements item, whose list (every
        /// claim) is answered.
        /// </summary>
        JObject ClaimAchievement(Call call)
        {
            string id = call.Text("achievement_id");
            JToken achievement = server.content.Data("achievement", id);
            if (achievement == null) return Server.Fail("achievement_not_found", "No achievement " + id);
            if ((achievement["prerequisite_events"] ?? new JArray()).Any(e => Progress.Total(call.player, (string)e["event_id"]) < (long)e["total"]))
                return Server.Fail("achievement_not_earned", "Achievement " + id + " is not earned");
            JObject item = call.player.Tagged(new[] { ACHIEVEMENTS }).FirstOrDefault() ?? call.player.AddItem(new[] { ACHIEVEMENTS }, 1, "[]", null);
            JArray claimed = JArray.Parse((string)item["data"]);
            if (claimed.Any(a => (string)a["achievement_id"] == id)) return Server.Fail("already_claimed", "Achievement " + id + " was claimed");
            claimed.Add(new JObject { ["achievement_id"] = id, ["total"] = 1 });
            item["data"] = claimed.ToString(Newtonsoft.Json.Formatting.None);
            Touch(item);
            JArray rewards = new JArray();
            foreach (JToken entry in achievement["reward_entry_ids"] ?? new JArray())
                foreach (JToken reward in shop.Grant(call.player, (shop.Entry((string)entry) ?? new JObject())["product_records"])) rewards.Add(reward);
            JObject reply = Items("currency_balance", call.player.Currency());
            reply["achievements"] = claimed;
            reply["reward_items"] = rewards;
            return reply;
        }

        /// <summary>
        /// Acts on the quest item (its data is the quest): "activate" activates it; "purchase" pays its price and
        /// completes it; with no action, a ready quest whose goals are reached is redeemed (completed). A completed quest
        /// gives its rewards.
        /// </summary>
        JObject Quest(Call call)
        {
            JObject item = call.player.Item(call.Text("item_id"));
            if (item == null) return Server.Fail("item_not_found", "No quest " + call.Text("item_id"));
            JObject quest = JObject.Parse((string)item["data"]);
            Dictionary<string, string> actions = call.Map("actions");
            bool complete = actions.ContainsKey("purchase") || (actions.Count == 0 && (string)quest["state"] == QUEST_READY && Progress.Fulfilled(quest));
            if ((string)quest["state"] == QUEST_COMPLETED || (actions.Count == 0 && !complete)) return Server.Fail("quest_not_ready", "Quest " + call.Text("item_id") + " is not ready");
            JObject price = quest["price"] as JObject;
            if (actions.ContainsKey("purchase") && !call.player.Pay(price == null ? null : price.ToObject<Dictionary<string, int>>())) return Server.Fail("insufficient_funds", "Not enough currency");
            if (actions.ContainsKey("activate")) quest["activated"] = true;
            JArray rewards = new JArray();
            if (complete)
            {
                quest["state"] = QUEST_COMPLETED;
                foreach (JToken records in quest["reward_records"] ?? new JArray())
                    foreach (JToken reward in shop.Grant(call.player, records)) rewards.Add(reward);
            }
            item["data"] = quest.ToString(Newtonsoft.Json.Formatting.None);
            JObject reply = Items("updated_inventory_items", new[] { Touch(item) });
            reply["inventory_items"] = rewards;
            return Items("currency_balance", call.player.Currency(), reply);
        }

        /// <summary>
        /// Opens one crate of the item: the crate is used up (an item left with none is no longer answered) and the
        /// player gets its rewards (product records: a currency's to its balance, the rest as items).
        /// </summary>
        JObject OpenGacha(Call call)
        {
            JObject crate = call.player.Item(call.Text("item_id"));
            if (crate == null || (long)crate["quantity"] < 1) return Server.Fail("item_not_found", "No crate " + call.Text("item_id"));
            crate["quantity"] = (long)crate["quantity"] - 1;
            if ((long)crate["quantity"] == 0) call.player.items.Remove(crate);
            JToken contents = string.IsNullOrEmpty((string)crate["data"]) ? null : JToken.Parse((string)crate["data"]);
            JArray rewards = shop.Grant(call.player, contents is JObject ? contents["rewards"] : null);
            JObject reply = Items("inventory_items", rewards.Cast<JObject>());
            reply["updated_inventory_items"] = new JArray((long)crate["quantity"] > 0 ? new[] { Touch(crate) } : new JObject[0]);
            return Items("currency_balance", call.player.Currency(), reply);
        }

        /// <summary>
        /// An upgrade of the game data's "upgrade" list: its input items (by template) are used up and its input
        /// currency (by tag) paid, and the player gets its output reward entries (shop entries).
        /// </summary>
        JObject Upgrade(Call call)
        {
            string id = call.Text("upgrade_id");
            JToken upgrade = server.content.Data("upgrade", id);
            if (upgrade == null) return Server.Fail("upgrade_not_found", "No upgrade " + id);
            List<KeyValuePair<JObject, long>> used = new List<KeyValuePair<JObject, long>>();
            foreach (JToken record in upgrade["input_product_records"] ?? new JArray())
            {
                JObject owned = call.player.items.FirstOrDefault(i => (string)i["template_id"] == (string)record["id"] && (long)i["quantity"] >= (long)record["quantity"]);
                if (owned == null) return Server.Fail("insufficient_items", "Not enough " + (string)record["id"]);
                used.Add(new KeyValuePair<JObject, long>(owned, (long)record["quantity"]));
            }
            JObject input = upgrade["input_tag_records"] as JObject;
            if (!call.player.Pay(input == null ? null : input.ToObject<Dictionary<string, int>>())) return Server.Fail("insufficient_funds", "Not enough currency");
            foreach (KeyValuePair<JObject, long> use in used) Touch(use.Key)["quantity"] = (long)use.Key["quantity"] - use.Value;
            call.player.items.RemoveAll(i => used.Any(u => u.Key == i) && (long)i["quantity"] == 0);
            JArray outputs = new JArray();
            foreach (JToken entry in upgrade["output_reward_entry_ids"] ?? new JArray())
                foreach (JToken output in shop.Grant(call.player, (shop.Entry((string)entry) ?? new JObject())["product_records"])) outputs.Add(output);
            JObject reply = Items("items", outputs.Cast<JObject>());
            reply["updated_inventory_items"] = new JArray(used.Where(u => (long)u.Key["quantity"] > 0).Select(u => u.Key));
            reply["deleted_inventory_items"] = new JArray(used.Where(u => (long)u.Key["quantity"] == 0).Select(u => u.Key));
            return Items("currency_balance", call.player.Currency(), reply);
        }
    }
}
