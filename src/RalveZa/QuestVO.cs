/*
 * Quest data that Newtonsoft.Json serializes, apart from the fields marked JsonIgnore. It carries
 * goals and tracked progress as string-to-int dictionaries, and derives completion from them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
    public class QuestVO : IIdentifiable
    {
        /// <summary>
        /// JsonIgnore keeps item_id, date_created, viewed and the two computed properties out of
        /// the JSON.
        /// </summary>
        [JsonIgnore]
        public string item_id;

        public string id { get; set; }

        [JsonIgnore]
        public long date_created;

        public string type;

        public string state;

        public bool activated;

        public long time_lock;

        public Dictionary<string, int> progress_goals;

        public Dictionary<string, int> progress_tracked;

        public List<List<ProductRecordVO>> reward_records;

        public Dictionary<string, int> price;

        public Dictionary<string, int> payment;

        public Dictionary<string, string> metadata;

        [JsonIgnore]
        public bool viewed;

        [JsonIgnore]
        public bool isQuestProgressFulfilled
        {
            get
            {
                // A quest without goals counts as fulfilled.
                if (progress_goals == null)
                {
                    return true;
                }

                foreach (var pair in progress_goals)
                {
                    // Every goal key must also be in progress_tracked, or the indexer throws
                    // KeyNotFoundException. With goals {"kills":5}, tracked 3 gives false, and 5
                    // or more gives true.
                    if (progress_tracked[pair.Key] < pair.Value)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [JsonIgnore]
        public bool IsActivated
        {
            get { return activated; }
        }   

        public override string ToString()
        {
            return string.Format("[QuestVO: id={0}, type={1}, state={2}, time_lock={3}]", id, type, state, time_lock); 
        }

    }
}
