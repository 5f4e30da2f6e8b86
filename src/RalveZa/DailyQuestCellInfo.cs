namespace RalveZa
{
    /// <summary>
    /// What a daily quest cell shows: the quest and its state, texts and link from the quest
    /// catalog, progress toward the goal, the reward, and the time left.
    /// </summary>
    public class DailyQuestCellInfo
    {
        public QuestVO questVO;
        public DailyQuestState questState;
        public string name;
        public string description;
        public string linkKey;
        public string linkUrl;
        public int progress;
        public int goal;
        /// <summary>
        /// Milliseconds left.
        /// </summary>
        public int timer;
        /// <summary>
        /// The image of the gacha crate rewarded, if the reward is one.
        /// </summary>
        public string gachaType;
        public CurrencyType rewardCurrencyType;
        public int rewardCurrencyQuantity;
    }
}
