// Stand-in of the game's server (not rebuilt): what it keeps of a player: the profile, the inventory items (the
// currency balance among them: items tagged "currency-balance" whose quantity is the amount), and the events and
// achievements it has counted (claimed achievements are an item of theirs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Player
    {
        public const string CURRENCY = "currency-balance";

        public string id;
        public string name;
        public string photo_url;
        public int level = 1;
        public int xp;
        public int pvp_tier;
        public int pvp_cred;
        public int primaryColorIndex;
        public int secondaryColorIndex = 1;
        public List<JObject> items = new List<JObject>();
        public Dictionary<string, long> events = new Dictionary<string, long>();
        public int nextItem;

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public JObject Item(string itemId)
        {
            return items.FirstOrDefault(i => (string)i["item_id"] == itemId);
        }

        /// <summary>The items bearing any of the tags.</summary>
        public List<JObject> Tagged(IEnumerable<string> tags)
        {
            HashSet<string> wanted = new HashSet<string>(tags);
            return items.Where(i => Tags(i).Any(wanted.Contains)).ToList();
        }

        public static List<string> Tags(JObject item)
        {
            return item["tag_ids"].Select(t => (string)t).ToList();
        }

        public JObject AddItem(IEnumerable<string> tags, long quantity, string data, string templateId)
        {
            long now = Now();
            JObject item = new JObject
            {
                ["item_id"] = id + "-" + (++nextItem),
                ["template_id"] = templateId ?? "",
                ["tag_ids"] = new JArray(tags.ToArray()),
                ["date_created"] = now,
                ["date_updated"] = now,
                ["data"] = data,
                ["quantity"] = quantity,
                ["metadata"] = new JObject()
            };
            items.Add(item);
            return item;
        }

        public List<JObject> Currency()
        {
            return Tagged(new[] { CURRENCY });
        }

        /// <summary>
        /// Takes each amount from the balance of its currency (keyed by the currency's tag), all or nothing: false,
        /// with nothing taken, when a balance is short.
        /// </summary>
        public bool Pay(Dictionary<string, int> payment)
        {
            if (payment == null) return true;
            List<KeyValuePair<JObject, int>> debits = new List<KeyValuePair<JObject, int>>();
            foreach (KeyValuePair<string, int> cost in payment)
            {
                JObject balance = Currency().FirstOrDefault(c => Tags(c).Contains(cost.Key));
                if (cost.Value > 0 && (balance == null || (long)balance["quantity"] < cost.Value)) return false;
                if (balance != null) debits.Add(new KeyValuePair<JObject, int>(balance, cost.Value));
            }
            foreach (KeyValuePair<JObject, int> debit in debits)
            {
                debit.Key["quantity"] = (long)debit.Key["quantity"] - debit.Value;
                debit.Key["date_updated"] = Now();
            }
            return true;
        }
    }
}
