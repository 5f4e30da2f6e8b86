/*
 * Holds a subset of a quest's fields. The second constructor copies id, type, state, time_lock,
 * both progress dictionaries and reward_records from a QuestVO. The dictionaries and the list are
 * assigned by reference, so they remain shared with the source quest. Fields such as activated,
 * price, payment and metadata are not copied.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class QuestCreationVO : IIdentifiable
    {
        public QuestCreationVO()
        {
        }

        public QuestCreationVO(QuestVO quest)
        {
            id = quest.id;
            type = quest.type;
            state = quest.state;
            time_lock = quest.time_lock;
            progress_goals = quest.progress_goals;
            progress_tracked = quest.progress_tracked;
            reward_records = quest.reward_records;
        }

        public string id { get; set; }

        public string type;

        public string state;

        public long time_lock;

        public Dictionary<string, int> progress_goals;

        public Dictionary<string, int> progress_tracked;

        public List<List<ProductRecordVO>> reward_records;
    }
}
