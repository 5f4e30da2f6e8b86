// Stand-in of the game's server (not rebuilt): the shop and the calls about what a player buys: the shop's entries
// (shop.json in the content folder: { "product_catalog_version", "items": [entries as the client reads them] }),
// purchases and item activation. A purchase is paid from the player's balance, with the entry's price or one of
// its currencies; a store's receipt is not verified here, so a purchase paid through a store is answered unpaid.
// What a purchase grants goes to the balance whose template it names, else becomes an item tagged as the game
// data's product catalog tags its product; a gacha pack of the game data's gacha-info is drawn as it is granted
// (its contents are the item's data, which gacha/open gives). An entry that an inbox message of the player names as
// its attachment (its data's metadata "product_entry_id") is collected once a message: then refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ShopCalls
    {
        public const string SHOP = "shop.json";
        public const string RECEIPT_PREFIX = "receipt-";
        public const string CURRENCY_SOFT = "currency_soft";
        public const string INBOX_MESSAGE = "inbox_message";
        // The item kinds of a unit's skin and of a senso's (the client's inventory categories), which begin their ids.
        public const string UNIT_SKIN = "unit_skin";
        public const string SENSO_SKIN = "unit_senso_skin";

        readonly Server server;
        readonly Random random = new Random();

        public ShopCalls(Server server)
        {
            this.server = server;
        }

        public void Register(Dictionary<string, Func<Call, JObject>> methods)
        {
            methods["product_entry/get"] = ProductEntries;
            methods["purchase"] = Server.PlayerOnly(Purchase);
            methods["item/activate"] = Server.PlayerOnly(Activate);
        }

        JObject Shop()
        {
            string file = Path.Combine(server.content.root, SHOP);
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        static IEnumerable<JObject> Entries(JObject shop)
        {
            return ((JArray)shop["items"] ?? new JArray()).Cast<JObject>();
        }

        static Dictionary<string, int> Price(JToken price)
        {
            return price is JObject ? price.ToObject<Dictionary<string, int>>() : new Dictionary<string, int>();
        }

        /// <summary>The entries of the ids asked for, or bearing any of the tags asked for; with neither, all.</summary>
        JObject ProductEntries(Call call)
        {
            List<string> ids = call.List("product_entry_ids");
            List<string> tags = call.List("tag_ids");
            JObject shop = Shop();
            JObject reply = Server.Ok();
            reply["items"] = new JArray(Entries(shop).Where(e => (ids.Count == 0 || ids.Contains((string)e["id"]))
                && (tags.Count == 0 || Player.Tags(e).Any(tags.Contains))));
            reply["product_catalog_version"] = shop["product_catalog_version"];
            return reply;
        }

        JObject Purchase(Call call)
        {
            JObject entry = Entry(call.Text("shop_entry_id"));
            if (entry == null) return Server.Fail("entry_not_found", "No shop entry " + call.Text("shop_entry_id"));
            Dictionary<string, int> payment = Price(call.data["payment"]);
            if (payment.Keys.Any(k => k.StartsWith(RECEIPT_PREFIX))) return Server.Fail("payment_required", "The purchase was not paid");
            Dictionary<string, int> price = Price(entry["price"]);
            if (payment.Any(p => !price.ContainsKey(p.Key) || price[p.Key] != p.Value) || (payment.Count == 0 && price.Values.Any(v => v > 0)))
                return Server.Fail("invalid_payment", "The payment is not the price of " + (string)entry["id"]);
            List<JObject> messages = call.player.Tagged(new[] { INBOX_MESSAGE })
                .Where(m => (string)JObject.Parse((string)m["data"] ?? "{}")["metadata"]?["product_entry_id"] == (string)entry["id"]).ToList();
            JObject message = messages.FirstOrDefault(m => m["metadata"]["collected"] == null);
            if (messages.Count > 0 && message == null) return Server.Fail("already_collected", "The attachment of the message was collected");
            long quantity = Math.Max(1, (long?)call.data["quantity"] ?? 1);
            if (!call.player.Pay(payment.Where(p => p.Value > 0).ToDictionary(p => p.Key, p => (int)(p.Value * quantity))))
                return Server.Fail("insufficient_funds", "Not enough currency");

            if (message != null) message["metadata"]["collected"] = Player.Now().ToString();
            JObject reply = Server.Ok();
            reply["inventory_items"] = Grant(call.player, entry["product_records"], quantity);
            reply["updated_inventory_items"] = new JArray();
            reply["currency_balance"] = new JArray(call.player.Currency());
            return reply;
        }

        /// <summary>The shop entry of the id, or null.</summary>
        public JObject Entry(string id)
        {
            return Entries(Shop()).FirstOrDefault(e => (string)e["id"] == id);
        }

        /// <summary>
        /// Gives the player each product record (times the quantity): a currency's to its balance, any other as an
        /// item; answers what was given.
        /// </summary>
        public JArray Grant(Player player, JToken records, long quantity = 1)
        {
            JArray granted = new JArray();
            foreach (JToken record in (JArray)records ?? new JArray())
            {
                string id = (string)record["id"];
                long amount = ((long?)record["quantity"] ?? 1) * quantity;
                JObject balance = player.Currency().FirstOrDefault(c => (string)c["template_id"] == id);
                if (balance != null)
                {
                    balance["quantity"] = (long)balance["quantity"] + amount;
                    balance["date_updated"] = Player.Now();
                    granted.Add(new JObject { ["template_id"] = id, ["tag_ids"] = balance["tag_ids"].DeepClone(), ["quantity"] = amount });
                }
                else if (server.content.Data("gacha-info", id) is JToken gacha)
                {
                    for (long pack = 0; pack < amount; pack++) granted.Add(player.AddItem(CatalogTags(id), 1, Draw(gacha), id));
                }
                else
                {
                    granted.Add(player.AddItem(CatalogTags(id), amount, null, id));
                }
            }
            return granted;
        }

        /// <summary>
        /// A pack of the gacha data, drawn: its coins (soft currency) and its cards, each a unit skin of the unit data
        /// (a visual id of the skin kind) at random, its epics and rares among the skins of units of that rarity, its
        /// sensos among the senso skins (any skin when there is none); as the pack's data, { "rewards": [records] }.
        /// </summary>
        string Draw(JToken gacha)
        {
            List<KeyValuePair<string, string>> skins = server.content.List("unit")
                .SelectMany(unit => ((JObject)unit["visual_ids"] ?? new JObject()).Properties().Select(v => new KeyValuePair<string, string>(v.Name, (string)unit["rarity_id"])))
                .Where(skin => skin.Key.StartsWith(UNIT_SKIN) || skin.Key.StartsWith(SENSO_SKIN)).GroupBy(skin => skin.Key).Select(g => g.First()).ToList();
            JArray rewards = new JArray(new JObject { ["id"] = CURRENCY_SOFT, ["quantity"] = (int?)gacha["coins"] ?? 0 });
            int epics = (int?)gacha["epics"] ?? 0, rares = (int?)gacha["rares"] ?? 0, sensos = (int?)gacha["sensos"] ?? 0;
            for (int card = 0; card < ((int?)gacha["cards"] ?? 0) && skins.Count > 0; card++)
            {
                string rarity = card < epics ? "epic" : card < epics + rares ? "rare" : null;
                string kind = card >= epics + rares && card < epics + rares + sensos ? SENSO_SKIN : UNIT_SKIN;
                List<KeyValuePair<string, string>> pool = skins.Where(s => rarity != null ? s.Value == rarity : s.Key.StartsWith(kind)).ToList();
                if (pool.Count == 0) pool = skins;
                rewards.Add(new JObject { ["id"] = pool[random.Next(pool.Count)].Key, ["quantity"] = 1 });
            }
            return new JObject { ["rewards"] = rewards }.ToString(Newtonsoft.Json.Formatting.None);
        }

        List<string> CatalogTags(string productId)
        {
            JToken product = server.content.Data("product-catalog", productId);
            return product == null || product["tag_ids"] == null ? new List<string>() : product["tag_ids"].Select(t => (string)t).ToList();
        }

        /// <summary>Records when the item was activated in its metadata.</summary>
        JObject Activate(Call call)
        {
            JObject item = call.player.Item(call.Text("item_id"));
            if (item == null) return Server.Fail("item_not_found", "No item " + call.Text("item_id"));
            item["metadata"]["activated"] = Player.Now().ToString();
            item["date_updated"] = Player.Now();
            JObject reply = Server.Ok();
            reply["items"] = new JArray(item);
            return reply;
        }
    }
}
